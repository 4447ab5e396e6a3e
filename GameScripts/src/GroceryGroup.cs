/*
 * A serializable list of grocery types that a group goal wants kept joined.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GroceryGroup
{
	public List<GroceryType> groceries;
}

/*
 * The list passed in is kept itself, not copied, so later changes to it are seen. Only groceries
 * whose owner has a rigidbody that is not kinematic are pushed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each frame pushes the affected groceries along the device tilt.
/// </summary>
public class BAG_GroceryGyro : MonoBehaviour
{
	public float tiltForce = 9.8f;
	private List<GroceryData> affectedGroceries = new List<GroceryData>();

	public void SetAffectedGroceries(List<GroceryData> groceries)
	{
		this.affectedGroceries = groceries;
	}

	void Update()
	{
		// The push scales with frame time. Example: tiltForce 9.8 at 0.02 s per frame gives 0.196
		// per unit of acceleration.
		Vector3 push = Input.acceleration * (this.tiltForce * Time.deltaTime);
		for (int i = 0; i < this.affectedGroceries.Count; i++)
		{
			BAG_Grocery grocery = this.affectedGroceries[i].owner;
			if (grocery != null && grocery.rigidbody != null && !grocery.rigidbody.isKinematic)
			{
				grocery.rigidbody.AddForce(push);
			}
		}
	}
}

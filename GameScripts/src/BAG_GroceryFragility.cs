/*
 * Helpers on a grocery: one plays the nervous face when the sibling BAG_Grocery has a groceryAnim,
 * the other spawns brokenVFXPrefab at this position with no rotation.
 */
using UnityEngine;

public class BAG_GroceryFragility : MonoBehaviour
{
	public bool fragilityEnabled = true;
	public GameObject brokenVFXPrefab;

	public void ForceNervousAnim()
	{
		BAG_Grocery grocery = this.GetComponent<BAG_Grocery>();
		if (grocery.groceryAnim != null)
		{
			grocery.groceryAnim.PlayFaceAnim(ReactionType.Nervous);
		}
	}

	public void PlayBrokenGroceryVFX()
	{
		GameObject.Instantiate(this.brokenVFXPrefab, this.transform.position, Quaternion.identity);
	}
}

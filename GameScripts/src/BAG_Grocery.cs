using UnityEngine;

/// <summary>
/// One grocery in play: its data, its fragility and face components, and its physics.
/// </summary>
public class BAG_Grocery : MonoBehaviour
{
	public GroceryData groceryData;
	public bool notGameplayRelated = false;
	public BAG_GroceryFragility fragility;
	public BAG_GroceryAnim groceryAnim;
	public float explodeForce = 12.0f;
	public GroceryState state = GroceryState.ACTIVE;
	[System.NonSerialized]
	public Transform _transform;

	void Awake()
	{
		this._transform = this.transform;
		this.groceryData.owner = this;
	}

	public void SetPhysics(bool active)
	{
		this.rigidbody.isKinematic = !active;
	}

	public void GotoState(GroceryState newState)
	{
		this.state = newState;
	}

	public void Destruct()
	{
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// Throws the grocery up and out of the bag; the bag's list is left as it is.
	/// </summary>
	public void ExplodeFromBag()
	{
		this._transform.parent = null;
		this.SetPhysics(true);
		this.rigidbody.AddForce(Vector3.up * this.explodeForce);
	}
}

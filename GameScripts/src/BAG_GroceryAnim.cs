using UnityEngine;

/// <summary>
/// Keeps the face that a grocery shows.
/// </summary>
public class BAG_GroceryAnim : MonoBehaviour
{
	public ReactionType? face;

	public void PlayFaceAnim(ReactionType reaction)
	{
		this.face = reaction;
	}

	public void StopAllFaceAnim()
	{
		this.face = null;
	}
}

/*
 * Drives two grocery effects tied to the configured nemesis types. While a nemesis grocery is
 * dragged, it and any neighbouring grocery of the same type play a nervous animation every frame;
 * left and right bananas count as the same type. When gameplay ends in defeat by a grouping goal,
 * every grocery in the bag explodes in a staggered sequence. Listening for the gameplay-finished
 * event follows OnEnable and OnDisable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;   
using System.Collections;

public class NemesisManager : MonoBehaviour
{
	[SerializeField]
	private List<GroceryType> nemesisTypes;

	/// <summary>
	/// A reused buffer that GetNeighbors fills; it is cleared after each check so no new list is
	/// made every frame.
	/// </summary>
	private List<BAG_Grocery> neighborGroceries = new List<BAG_Grocery>();

	private void OnEnable()
	{
		EventManager.AddListener(OnGameplayFinished, EventKind.EventGameplayFinished);
	}
	
	private void OnDisable()
	{
		EventManager.RemoveListener(OnGameplayFinished, EventKind.EventGameplayFinished);
	}
	
	private void Update()
	{
		UpdateDraggedGrocery();
	}

	private void UpdateDraggedGrocery()
	{
		if (Managers.GroceryDrag.draggedGrocery != null)
		{	
			bool nervous = false;

			GroceryType type = Managers.GroceryDrag.draggedGrocery.groceryData.groceryType;
			if (nemesisTypes.Contains(type))
			{
				Managers.Game.currentShift.grid.GetNeighbors(Managers.GroceryDrag.draggedGrocery, ref neighborGroceries, true);
				for (int i = 0; i < neighborGroceries.Count; i++)
				{
					GroceryType neighborType = neighborGroceries[i].groceryData.groceryType;

					if(neighborType == type ||
					   (neighborType == GroceryType.BANANA_L && type == GroceryType.BANANA_R) ||
					   (neighborType == GroceryType.BANANA_R && type == GroceryType.BANANA_L)){

						neighborGroceries[i].fragility.ForceNervousAnim();
						nervous = true;
					}
				}
				neighborGroceries.Clear();
			}

			if(nervous){
				Managers.GroceryDrag.draggedGrocery.fragility.ForceNervousAnim();
			}
		}
	}

	private IEnumerator DoFailureAnim(BAG_GoalGroupGroceries goal){

		// Waits one frame before reading the bag.
		yield return null;

		GroceryType gType = GroceryType.NONE;

		if (goal != null)
		{
			// Only the first grocery type of the goal group is singled out.
			gType = goal.GetGroup().groceries[0];
		}

		Bag bag = Managers.Game.currentShift.bag;
		List<GroceryData> groceries = bag.bagData.groceries;


		// Matching groceries explode first, then the rest. The 0.05 s wait runs for every entry in
		// both passes, so a bag of 10 takes about 1 s in total.
		for (int j = 0; j < groceries.Count; j++)
		{
			if(groceries[j].groceryType == gType){
				groceries[j].owner.fragility.PlayBrokenGroceryVFX();
				groceries[j].owner.ExplodeFromBag();
			}
			
			yield return new WaitForSeconds(0.05f);
		}

		for (int i = 0; i < groceries.Count; i++)
		{
			if(groceries[i].groceryType != gType){
				groceries[i].owner.fragility.PlayBrokenGroceryVFX();
				groceries[i].owner.ExplodeFromBag();
			}

			yield return new WaitForSeconds(0.05f);
		}
	}

	private void OnGameplayFinished(EventBase evt){

		bool victory = (bool)evt.userInfo;

		if(!victory){

			BAG_Goal goal = Managers.Game.currentShift.failureCondition;

			// This is an exact type check, so subclasses of BAG_GoalGroupGroceries do not start
			// the animation.
			if (goal != null && goal.GetType() == typeof(BAG_GoalGroupGroceries))
			{
				StartCoroutine(DoFailureAnim((BAG_GoalGroupGroceries)goal));
			}
		}

	}

}

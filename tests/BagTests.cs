/*
 * Tests of bagging. Each test starts with the managers and a shift whose 3 by 3 bags carry a goal
 * that the banana halves stay joined. The inherited fired list records events, and RunUntilFired
 * runs frames until a kind appears, for at most 1000. The static import of GroceryType lets
 * BANANA_L and BANANA_R be written bare.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GroceryType;

public class BagTests : SceneTest
{
	private readonly BAG_Shift shift;

	public BagTests()
	{
		Scene.Managers();
		this.shift = Scene.Shift(Scene.BagPrefab(3, 3), 2, BANANA_L, BANANA_R);
	}

	private Bag Bag
	{
		get { return this.shift.bag; }
	}

	private bool RunUntilFired(EventKind kind)
	{
		return EngineHost.RunUntil(() => this.fired.Exists(evt => evt.type == kind), 1000);
	}

	[Fact]
	public void AddedGroceriesJoinTheBagAndBrokenOnesLeaveIt()
	{
		EngineHost.Frame();
		BAG_Grocery left = Scene.Drop(BANANA_L, 0, 0);
		BAG_Grocery brokenRight = Scene.Grocery(BANANA_R, 1, 0);
		brokenRight.groceryData.isBroken = true;
		EventManager.FireEvent(new EventGroceryAdded(brokenRight.groceryData));
		// A grocery added while already broken does not make the one-of-each achievement.
		Assert.False(AchievementManager.instance.achGameObjectsOneOfEach.IsAchieved());

		EventManager.FireEvent(new EventGroceryBroken(brokenRight.groceryData));
		BAG_Grocery right = Scene.Drop(BANANA_R, 1, 0);
		Assert.True(AchievementManager.instance.achGameObjectsOneOfEach.IsAchieved());
		// The broken one has left bagData, which now holds left and right in the order they were
		// added.
		Assert.Equal(new[] { left.groceryData, right.groceryData }, this.Bag.bagData.groceries);
		Assert.Equal(new[] { left }, this.Bag.GetGroceriesOfType(BANANA_L));
		List<BAG_Grocery> neighbors = new List<BAG_Grocery>();
		this.Bag.grid.GetNeighbors(left, ref neighbors, false);
		// Left at 0,0 and right at 1,0 share a side, so right is left's only neighbour.
		Assert.Equal(new[] { right }, neighbors);
	}

	[Fact]
	public void BagCheckOfAFullBagLaunchesItAndBringsInTheNext()
	{
		this.shift.showBaggingTutorial = true;
		EngineHost.Frame();
		Bag bag = this.Bag;
		// Shrinking the grid to 2 by 2 lets four drops fill every cell, which gives 100 percent.
		bag.grid.gridX = bag.grid.gridY = 2;
		BAG_Grocery[] groceries = { Scene.Drop(BANANA_L, 0, 0), Scene.Drop(BANANA_R, 1, 0), Scene.Drop(BANANA_L, 0, 1), Scene.Drop(BANANA_R, 1, 1) };
		this.shift.StartCoroutine(bag.DoBagCheck(1.0f));
		// With the tutorial flag on, both panels under the bag are showing as soon as the check
		// starts.
		Assert.All(bag.GetComponentsInChildren<UIPanel>(), panel => Assert.True(panel.isShowing));
		Assert.Equal(2, bag.GetComponentsInChildren<UIPanel>().Length);

		Assert.True(this.RunUntilFired(EventKind.EventBagFinished));
		// Leaving out EventGroceryAdded from the drops, the events come in this order.
		Assert.Equal(new[] { EventKind.EventBagCheckStarted, EventKind.EventBagCheckFinished, EventKind.EventBagFinished }, this.Fired(EventKind.EventGroceryAdded));
		Assert.Equal(100.0f, bag.bagData.fullnessPercent);
		Assert.Equal(1, AchievementManager.instance.achGameFullBags.count);
		// The launched bag and its groceries are destroyed, and the shift already holds a
		// different bag.
		Assert.True(bag == null);
		Assert.All(groceries, grocery => Assert.True(grocery == null));
		Assert.True(this.shift.bag != null && this.shift.bag != bag);
	}

	[Fact]
	public void PausingTheGamePausesAndResumesTheBaggingSound()
	{
		EngineHost.Frame();
		Scene.Drop(BANANA_L, 0, 0);
		this.shift.StartCoroutine(this.Bag.DoBagCheck(1.0f));
		// The bagging sound is the AudioSource that has a clip.
		AudioSource sound = Array.Find(Managers.instance.GetComponentsInChildren<AudioSource>(), s => s.clip != null);
		Assert.Equal("sfx_baggingMode", sound.clip.name);
		EventManager.FireEvent(new EventBase(EventKind.EventGamePaused, true));
		Assert.False(sound.isPlaying);
		EventManager.FireEvent(new EventBase(EventKind.EventGamePaused, false));
		Assert.True(sound.isPlaying);
	}

	[Fact]
	public void ADecalDropsTheDecalsItTouches()
	{
		// The decals at 0 and 1 touch and the one at 5 does not. Adding the touching one last
		// destroys the first, while the one apart, added earlier, survives.
		GameObject first = Scene.Decal(0), touching = Scene.Decal(1), apart = Scene.Decal(5);
		this.Bag.AddDecal(first);
		this.Bag.AddDecal(apart);
		this.Bag.AddDecal(touching);
		Assert.True(first == null);
		Assert.True(apart != null && touching != null);
	}

	[Fact]
	public void DraggingANemesisMakesItsNeighboursOfItsKindNervous()
	{
		Scene.Nemesis(BANANA_L);
		EngineHost.Frame();
		BAG_Grocery left = Scene.Drop(BANANA_L, 0, 0), rightCorner = Scene.Drop(BANANA_R, 0, 1), farLeft = Scene.Drop(BANANA_L, 2, 2);
		// Both held groceries stand over 1,0 without being dropped.
		BAG_Grocery heldRight = Scene.Grocery(BANANA_R, 1, 0), heldLeft = Scene.Grocery(BANANA_L, 1, 0);

		Managers.GroceryDrag.draggedGrocery = heldRight;
		EngineHost.Frame();
		// A dragged BANANA_R is not the nemesis type, so no face changes.
		Assert.All(new[] { left, rightCorner, heldRight }, g => Assert.Null(g.groceryAnim.face));

		Managers.GroceryDrag.draggedGrocery = heldLeft;
		EngineHost.Frame();
		// The held BANANA_L at 1,0 touches left at 0,0 by a side and rightCorner at 0,1 by a
		// corner, and both turn Nervous with it; farLeft at 2,2 touches neither.
		Assert.All(new[] { left, rightCorner, heldLeft }, g => Assert.Equal(ReactionType.Nervous, g.groceryAnim.face));
		Assert.Null(farLeft.groceryAnim.face);
	}

	[Fact]
	public void AFailedShiftExplodesTheGroupsTypeFirst()
	{
		Scene.Nemesis(BANANA_L);
		EngineHost.Frame();
		// R at 0,0, L at 1,1 and R at 2,2 touch only at corners, so the group goal fails.
		List<BAG_Grocery> groceries = new List<BAG_Grocery> { Scene.Drop(BANANA_R, 0, 0), Scene.Drop(BANANA_L, 1, 1), Scene.Drop(BANANA_R, 2, 2) };
		this.shift.StartCoroutine(this.Bag.DoBagCheck(1.0f));
		Assert.True(this.RunUntilFired(EventKind.EventGameplayFinished));
		// EventGameplayFinished carries false when the shift fails.
		Assert.Equal(false, this.fired.Find(evt => evt.type == EventKind.EventGameplayFinished).userInfo);
		Assert.IsType<BAG_GoalGroupGroceries>(this.shift.failureCondition);

		List<BAG_Grocery> exploded = new List<BAG_Grocery>();
		EngineHost.RunUntil(() =>
		{
			// Each frame adds the groceries newly moving upward, so exploded records the order in
			// which they launched.
			exploded.AddRange(groceries.FindAll(g => g.rigidbody.velocity.y > 0 && !exploded.Contains(g)));
			return exploded.Count == groceries.Count;
		}, 100);
		// The BANANA_L at 1,1 goes first, then the two BANANA_R in drop order.
		Assert.Equal(new[] { groceries[1], groceries[0], groceries[2] }, exploded);
	}

	[Fact]
	public void NeighboursAreTheTouchingCellsAndCornersOnlyWhenAsked()
	{
		EngineHost.Frame();
		BAG_Grocery center = Scene.Drop(BANANA_L, 1, 1), side = Scene.Drop(BANANA_L, 1, 2), corner = Scene.Drop(BANANA_R, 2, 2);
		// The list starts with corner to show that GetNeighbors appends: without corners, only
		// side is added.
		List<BAG_Grocery> neighbors = new List<BAG_Grocery> { corner };
		this.Bag.grid.GetNeighbors(center, ref neighbors, false);
		Assert.Equal(new[] { corner, side }, neighbors);
		neighbors.Clear();
		this.Bag.grid.GetNeighbors(center, ref neighbors, true);
		// With corners, side at dx 0, dy +1 is scanned before corner at dx +1, dy +1.
		Assert.Equal(new[] { side, corner }, neighbors);

		this.Bag.grid.CheckGroupings();
		// center joins side, and corner at 2,2 shares a side with side at 1,2, so every member of
		// the group is reached.
		Assert.False(this.shift.IsShiftFailed());
	}

	[Fact]
	public void FullnessCountsTheCellsStoodOn()
	{
		BagData data = new BagData();
		data.Init(null);
		data.groceries.Add(new GroceryData { x = 0, y = 0 });
		data.groceries.Add(new GroceryData { x = 1, y = 0 });
		data.groceries.Add(new GroceryData { x = 1, y = 1 });
		// Three cells stood on out of a 2 by 2 grid is 75 percent; out of 3 by 3 it is about 33.3.
		Assert.Equal(75.0f, data.GetFullnessPercentage(2, 2));
		Assert.Equal(100.0f * 3 / 9, data.GetFullnessPercentage(3, 3), 3);
	}

	[Fact]
	public void TheLastBagEndsTheShiftInVictory()
	{
		// With one bag, finishing it ends the shift.
		this.shift.bagCount = 1;
		EngineHost.Frame();
		Bag bag = this.Bag;
		Scene.Drop(BANANA_L, 0, 0);
		this.shift.StartCoroutine(bag.DoBagCheck(0.5f));
		Assert.True(this.RunUntilFired(EventKind.EventBagFinished));
		// No next bag follows the last one.
		Assert.True(this.shift.bag == null && bag == null);
		Assert.Equal(true, this.fired.Find(evt => evt.type == EventKind.EventGameplayFinished).userInfo);
		Assert.Contains(Managers.instance.GetComponentsInChildren<AudioSource>(), s => s.clip != null && s.clip.name == "sfx_level_complete");
	}

	[Fact]
	public void AnEmptyBagOnlyWaitsAndFinishes()
	{
		EngineHost.Frame();
		Bag bag = this.Bag;
		this.shift.StartCoroutine(bag.DoBagCheck(5.0f));
		// After 0.4 s of a 5 s check nothing has fired. An empty bag fires only EventBagFinished,
		// at the end, and stays the shift's bag.
		EngineHost.RunSeconds(0.4f);
		Assert.Empty(this.fired);
		Assert.True(this.RunUntilFired(EventKind.EventBagFinished));
		Assert.Equal(new[] { EventKind.EventBagFinished }, this.Fired());
		Assert.True(bag != null && this.shift.bag == bag);
	}
}

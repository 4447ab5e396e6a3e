/*
 * Collects the groceries announced by grocery events into bagData, keeps per-type counts for the
 * one-of-each achievement, and tells the grid after every change. DoBagCheck is the coroutine that
 * ends a bag. It runs DoBagPhysics, which shows the bagging panels, darkens and sways the shift
 * background, enables colliders and grocery physics, and waits for the given duration. It then
 * scores fullness and, unless the shift has failed, runs DoBagFinish. That launches the bag
 * upward, spawns the next bag if the shift wants one, and destroys the groceries and this object.
 * Start must have run first, because it creates the panels and collects the colliders these
 * coroutines use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bag : MonoBehaviour
{
	// Data
	public BagData bagData;

	// Components
	public Sprite flameSprite;
	public GameObject rocketVFX;
	public GameObject baggingDevicePrefab;
	public GameObject baggingTutorialPrefab;
	public BAG_Grid grid;
	private UIPanel baggingDevicePanel;
	private UIPanel baggingTutorialPanel;
	private BAG_GroceryGyro groceryGyro;
	/// <summary>
	/// Indexed by the GroceryType value cast to int and sized to GROCERY_TYPE_MAX, so every type
	/// below that value has a slot.
	/// </summary>
	private int[] groceryCounts;

	// State
	public bool beingBagged = false;
	public bool physicsActive = false;
	private List<GameObject> decals = new List<GameObject>();
	private Collider[] bagColliders;
	/// <summary>
	/// -1 means no bagging sound handle is held; OnGamePaused only pauses or resumes a handle
	/// returned by PlaySound in DoBagCheck.
	/// </summary>
	private int baggingSoundInstance = -1;

	void Awake()
	{
		// bagData is tied to this bag in Awake, before Start or any event handler reads it.
		this.bagData.Init(this);
		this.groceryCounts = new int[(int)GroceryType.GROCERY_TYPE_MAX];
	}

	void Start()
	{
		// The device panel starts inactive and at zero scale, parented at a fixed offset above the
		// bag, until DoBagPhysics activates it and calls BringIn.
		GameObject baggingDeviceObject = (GameObject)GameObject.Instantiate(this.baggingDevicePrefab);
		this.baggingDevicePanel = baggingDeviceObject.GetComponent<UIPanel>();
		baggingDeviceObject.SetActive(false);
		this.baggingDevicePanel.transform.localScale = Vector3.zero;
		this.baggingDevicePanel.transform.parent = this.transform;
		this.baggingDevicePanel.transform.localPosition = new Vector3(0.0f, 7.6f, 0.0f);
		
		// The tutorial panel exists only when the shift asks for it; DoBagPhysics tests the same
		// flag before touching it, so the panel is otherwise null.
		if (Managers.Game.currentShift != null && Managers.Game.currentShift.showBaggingTutorial)
		{
			GameObject baggingTutorialObject = (GameObject)GameObject.Instantiate(this.baggingTutorialPrefab);
			this.baggingTutorialPanel = baggingTutorialObject.GetComponent<UIPanel>();
			baggingTutorialObject.SetActive(false);
			this.baggingTutorialPanel.transform.parent = this.transform;
			this.baggingTutorialPanel.transform.localPosition = new Vector3(0.0f, 6.5f, 2.5f);
		}
		
		this.flameSprite.Hide(true);

		// Colliders are gathered once here, and ApplyPhysics re-enables exactly this array, so
		// children added after Start are not included.
		this.bagColliders = this.GetComponentsInChildren<Collider>();
		for(int i = 0; i < this.bagColliders.Length; i++)
		{
			// Default disable collide, so we can enable it on physics.
			this.bagColliders[i].enabled = false;
		}
	}

	void OnEnable()
	{
		// The handlers act on every event of these kinds while the bag is enabled, and OnDisable
		// removes the same three listeners.
		EventManager.AddListener(OnGroceryAdded, EventKind.EventGroceryAdded);
		EventManager.AddListener(OnGroceryBroken, EventKind.EventGroceryBroken);
		EventManager.AddListener(this.OnGamePaused, EventKind.EventGamePaused);
	}

	void OnDisable()
	{
		EventManager.RemoveListener(OnGroceryAdded, EventKind.EventGroceryAdded);
		EventManager.RemoveListener(OnGroceryBroken, EventKind.EventGroceryBroken);
		EventManager.RemoveListener(this.OnGamePaused, EventKind.EventGamePaused);
	}

	public void OnGroceryAdded(EventBase evtBase)
	{
		EventGroceryAdded evt = (EventGroceryAdded)evtBase;
		this.AddGrocery(evt.groceryData.owner);
	}

	public void OnGroceryBroken(EventBase evtBase)
	{
		EventGroceryBroken evt = (EventGroceryBroken)evtBase;
		this.RemoveGrocery(evt.groceryData.owner);
	}

	public void OnGamePaused(EventBase evtBase)
	{
		// userInfo must hold a boxed bool or the cast throws; with no sound handle held, the event
		// is ignored.
		bool isPaused = (bool)evtBase.userInfo;
		if (this.baggingSoundInstance != -1)
		{
			if (isPaused)
			{
				Managers.Audio.PauseSound(this.baggingSoundInstance);
			}
			else
			{
				Managers.Audio.ResumeSound(this.baggingSoundInstance);
			}
		}
	}

	public void AddGrocery(BAG_Grocery groceryToAdd)
	{
		// Parenting under the grid makes the grocery move with the grid before GridHasChanged is
		// told at the end.
		this.bagData.groceries.Add(groceryToAdd.groceryData);
		groceryToAdd.transform.parent = this.grid.transform;		
		
		// Counting happens only until the achievement is achieved; after that groceryCounts no
		// longer changes here.
		if (!AchievementManager.instance.achGameObjectsOneOfEach.IsAchieved())
		{
			if (!groceryToAdd.groceryData.isBroken)
			{
				this.groceryCounts[(int)groceryToAdd.groceryData.groceryType]++;
				
				// See if we have all of them.
				bool allTypesCaptured = true;
				// The scan starts at index 1, so slot 0 is never required. Example: counts
				// {0,1,2,1} give allTypesCaptured true, while {5,1,0,1} stop at index 2 with
				// false.
				for (int i = 1; i < this.groceryCounts.Length; i++)
				{
					if (this.groceryCounts[i] <= 0)
					{
						allTypesCaptured = false;
						break;
					}
				}
				if (allTypesCaptured)
				{
					// This runs for every unbroken grocery added while all required slots are
					// above zero and the achievement is still unachieved.
					AchievementManager.instance.achGameObjectsOneOfEach.Increment();
				}
			}
		}
		
		this.grid.GridHasChanged();
	}

	public void RemoveGrocery(BAG_Grocery groceryToRemove)
	{
		// List.Remove drops the first matching entry and does nothing if the data is not in the
		// bag.
		this.bagData.groceries.Remove(groceryToRemove.groceryData);
		groceryToRemove.transform.parent = null;

		// We don't check for broken here since broken groceries are removed immediately upon breaking.
		// Instead, we just check for whether or not our array count is greater than 0.
		if (!AchievementManager.instance.achGameObjectsOneOfEach.IsAchieved() &&
		    this.groceryCounts[(int)groceryToRemove.groceryData.groceryType] > 0)
		{
			// The guard above keeps a count from going below zero when a grocery is removed that
			// was never counted, such as one added while broken.
			this.groceryCounts[(int)groceryToRemove.groceryData.groceryType]--;	
		}
		
		this.grid.GridHasChanged();
	}

	/// <summary>
	/// Returns the owning BAG_Grocery of each matching entry in bag order, or an empty list when
	/// none match.
	/// </summary>
	public List<BAG_Grocery> GetGroceriesOfType(GroceryType type)
	{
		List<BAG_Grocery> affectedGroceries = new List<BAG_Grocery>();
		for (int i = 0; i < this.bagData.groceries.Count; i++)
		{
			if (this.bagData.groceries[i].groceryType == type)
			{
				affectedGroceries.Add(this.bagData.groceries[i].owner);
			}
		}
		return affectedGroceries;
	}

	public void ApplyPhysics(bool pGroceriesInvincible)
	{
		// The gyro component is added only on the first call and reused afterwards, each time
		// handed the current grocery list.
		this.physicsActive = true;

		for (int i = 0; i < this.bagColliders.Length; i++)
		{
			this.bagColliders[i].enabled = true;
		}

		if (this.groceryGyro == null)
		{
			this.groceryGyro = this.gameObject.AddComponent<BAG_GroceryGyro>();
		}
		this.groceryGyro.SetAffectedGroceries(this.bagData.groceries);

		for (int i = 0; i < this.bagData.groceries.Count; i++)
		{
			GroceryData groceryData = this.bagData.groceries[i];
			// Groceries with no owner or flagged notGameplayRelated are skipped entirely, so they
			// get neither physics nor a fragility change.
			if (groceryData.owner != null && !groceryData.owner.notGameplayRelated)
			{
				// Fragility is turned off before physics starts, so invincible groceries cannot
				// break from the first collision; DoBagPhysics passes false, which leaves them
				// breakable.
				if (pGroceriesInvincible)
				{
					groceryData.owner.fragility.fragilityEnabled = false;
				}
				groceryData.owner.SetPhysics(true);
			}
		}
	}

	/// <summary>
	/// A new decal replaces every existing decal whose renderer bounds overlap it. The new object
	/// must have a Renderer in its children.
	/// </summary>
	public void AddDecal(GameObject decalObject)
	{
		// Check boundary sizes of our new decal against all others that we currently have.
		Bounds newDecalBounds = decalObject.GetComponentInChildren<Renderer>().bounds;
		// Walking backward lets RemoveAt run without skipping the next entry; null entries are
		// left in the list.
		for (int i = this.decals.Count - 1; i >= 0; i--)
		{
			if (this.decals[i] != null)
			{
				Bounds boundCheck = this.decals[i].GetComponentInChildren<Renderer>().bounds;

				if (newDecalBounds.Intersects(boundCheck))
				{
					// If our bounds touch, then remove this one for now.
					GameObject.Destroy(this.decals[i].gameObject);
					this.decals.RemoveAt(i);
				}
			}
		}

		this.decals.Add(decalObject);
	}

	/// <summary>
	/// An empty bag skips the physics and scoring and only waits: 0.5 s, or 1.3 s when no new bag
	/// will spawn, before EventBagFinished.
	/// </summary>
	public IEnumerator DoBagCheck(float duration)
	{
		if (this.bagData.groceries.Count > 0)
		{
			this.beingBagged = true;
			// bagEndTime records the level time at which the check begins, not when it ends.
			this.bagData.bagEndTime = Time.timeSinceLevelLoad;
			
			// Music is ducked to 0.2 for the length of the physics phase and restored to full
			// volume once it returns.
			Managers.Audio.SetMusicVolume(0.2f);
			this.baggingSoundInstance = Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_baggingMode"));
			this.grid.CheckGroupings();
			EventManager.FireEvent(new EventBase(EventKind.EventBagCheckStarted, this.bagData));
			yield return StartCoroutine(this.DoBagPhysics(duration));
			Managers.Audio.SetMusicVolume(1.0f);

			this.bagData.fullnessPercent = this.bagData.GetFullnessPercentage(this.grid.gridX, this.grid.gridY);
			// Only an exact 100.0 counts as a full bag for the achievement.
			if (this.bagData.fullnessPercent == 100.0f)
			{
				AchievementManager.instance.achGameFullBags.Increment();
			}
			
			EventManager.FireEvent(new EventBase(EventKind.EventBagCheckFinished, this.bagData));
			if (!Managers.Game.currentShift.IsShiftFailed())
			{
				yield return StartCoroutine(this.DoBagFinish());
			}
		}
		
		// Give a little extra post wait for rocket sfx reasons.
		if (!Managers.Game.currentShift.ShouldSpawnNewBag())
		{
			yield return new WaitForSeconds(0.8f);
		}
		
		yield return new WaitForSeconds(0.5f);
		EventManager.FireEvent(new EventBase(EventKind.EventBagFinished, this.bagData));

		yield break;
	}

	/// <summary>
	/// The background effects and panels come first, then physics. After the duration, the panels
	/// are dismissed and the background is eased back.
	/// </summary>
	private IEnumerator DoBagPhysics(float duration)
	{
		this.baggingDevicePanel.gameObject.SetActive(true);
		this.baggingDevicePanel.BringIn();
		
		if (Managers.Game.currentShift.showBaggingTutorial)
		{
			this.baggingTutorialPanel.gameObject.SetActive(true);
			this.baggingTutorialPanel.BringIn();
		}

		// IMPORTANT: All background movement animations must set ezAnimation.UpdateWhenPaused to false.
		var scaleResult = SmoothCrash.Do(Managers.Game.currentShift.backgroundGO, new Vector3(0.3f, 0.5f, 0.0f), 
		                                 new Vector3(2.0f, 1.0f, 0.0f), 4.0f, 0.2f);
		// UpdateWhenPaused is cleared on each starting animation so the background stops moving
		// while the game is paused.
		scaleResult.UpdateWhenPaused = false;
		
		var backgroundRotate = AnimateRotation.Do(Managers.Game.currentShift.backgroundGO, EZAnimation.ANIM_MODE.FromTo, 
		                                          new Vector3(0.0f, 0.0f, -0.6f), new Vector3(0.0f, 0.0f, 0.6f), 
		                                          EZAnimation.sinusInOut, -0.6f);
		backgroundRotate.UpdateWhenPaused = false;
		
		foreach(Transform child in Managers.Game.currentShift.backgroundGO.transform)
		{
			SpriteRoot backgroundSprite = child.GetComponent<SpriteRoot>();
			if (backgroundSprite != null)
			{
				var fadeSpriteResult = FadeSprite.Do(backgroundSprite, EZAnimation.ANIM_MODE.By, new Color(-0.5f, -0.5f, -0.5f, 0.0f),
				                                     EZAnimation.linear, 0.2f);
				fadeSpriteResult.UpdateWhenPaused = false;
			}
		}
		
		// Passing false keeps groceries breakable during the bag check.
		this.ApplyPhysics(false);
		yield return new WaitForSeconds(duration);

		this.baggingDevicePanel.Dismiss();
		if (Managers.Game.currentShift.showBaggingTutorial)
		{	
			this.baggingTutorialPanel.Dismiss();
		}

		// The sway is stopped and the rotation eased to zero over 0.5 s, and the +0.5 colour fade
		// below undoes the -0.5 darkening applied earlier.
		backgroundRotate.End();
		AnimateRotation.Do(Managers.Game.currentShift.backgroundGO, EZAnimation.ANIM_MODE.To, 
		                   Vector3.zero, EZAnimation.linear, 0.5f);
		
		foreach(Transform child in Managers.Game.currentShift.backgroundGO.transform)
		{
			SpriteRoot backgroundSprite = child.GetComponent<SpriteRoot>();
			if (backgroundSprite != null)
			{
				FadeSprite.Do(backgroundSprite, EZAnimation.ANIM_MODE.By, new Color(0.5f, 0.5f, 0.5f, 0.0f),
				              EZAnimation.linear, 0.2f);
			}
		}
	}
	 
	public IEnumerator DoBagFinish()
	{
		// The completion sound plays only when the shift has reached its end without failing.
		if (Managers.Game.currentShift.ReachedShiftEnd() && 
		    !Managers.Game.currentShift.IsShiftFailed())
		{
			Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_level_complete"));
		}

		// Each grocery rides with the bag during launch: it is reparented, made unbreakable, loses
		// its rigidbody and is put to sleep.
		for (int i = 0; i < this.bagData.groceries.Count; i++)
		{
			GroceryData groceryData = this.bagData.groceries[i];
			groceryData.owner._transform.parent = this.transform;
			groceryData.owner.fragility.fragilityEnabled = false;
			GameObject.Destroy(groceryData.owner.rigidbody);
			groceryData.owner.GotoState(GroceryState.SLEEP);
			if (groceryData.owner.groceryAnim != null)
			{
				groceryData.owner.groceryAnim.StopAllFaceAnim();
				groceryData.owner.groceryAnim.PlayFaceAnim(ReactionType.LookDown);
			}
		}

		// The bag climbs 50 units over 1 s with exponential ease-in while shaking, and the flame
		// fades in over 0.2 s.
		AnimatePosition.Do(this.gameObject, EZAnimation.ANIM_MODE.By, Vector3.up * 50.0f, EZAnimation.expIn, 1.0f);
		ShakeRotation.Do(this.gameObject, Vector3.one, 4.0f, 1.0f);

		this.flameSprite.Hide(false);
		FadeSprite.Do(this.flameSprite, EZAnimation.ANIM_MODE.FromTo, Color.clear, Color.white, EZAnimation.linear, 0.2f);

		// The rocket effect spawns at the first Sprite found in the bag's children and is parented
		// so it follows the launch.
		Vector3 sparkleSpawn = this.GetComponentInChildren<Sprite>().transform.position;
		GameObject sparkles = (GameObject) GameObject.Instantiate(this.rocketVFX, sparkleSpawn, Quaternion.identity);
		sparkles.transform.parent = this.transform;

		// The exit sound plays only when fullness is above 89 percent.
		if (this.bagData.GetFullnessPercentage(this.grid.gridX, this.grid.gridY) > 89.0f)
		{
			Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_bag_exit"));
		}

		// The next bag slides in from 2 units forward over 1 s and fades from alpha 0.2 to opaque
		// over 1.5 s; otherwise the shift's bag reference is cleared.
		if (Managers.Game.currentShift.ShouldSpawnNewBag())
		{
			Managers.Game.currentShift.NewBag();

			Vector3 endPos = Managers.Game.currentShift.bag.transform.position;
			Vector3 startPos = endPos + (Vector3.forward * 2.0f);
			AnimatePosition.Do(Managers.Game.currentShift.bag.gameObject, EZAnimation.ANIM_MODE.FromTo, startPos, endPos, EZAnimation.linear, 1.0f);
			FadeSprite.Do(Managers.Game.currentShift.bag.GetComponentInChildren<Sprite>(), EZAnimation.ANIM_MODE.FromTo, 
			              new Color(1.0f, 1.0f, 1.0f, 0.2f), Color.white, EZAnimation.linear, 1.5f);
		}
		else
		{
			Managers.Game.currentShift.bag = null;
		}

		// After a one-second launch, every grocery is destructed and unlinked from its data before
		// the bag object is destroyed.
		yield return new WaitForSeconds(1.0f);

		foreach (GroceryData groceryData in this.bagData.groceries)
		{
			groceryData.owner.Destruct();
			groceryData.owner = null;
		}
		GameObject.Destroy(this.gameObject);
		yield break;
	}
}

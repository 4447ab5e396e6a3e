using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One shift of bagging: a number of bags, one after the other, and the goals they must meet.
/// It makes itself the game's current shift and brings in its first bag.
/// </summary>
public class BAG_Shift : MonoBehaviour
{
	public bool showBaggingTutorial = false;
	public GameObject backgroundGO;
	public GameObject bagPrefab;
	public int bagCount = 1;
	public List<BAG_Goal> goals;
	public Bag bag;
	public BAG_Goal failureCondition;
	private int bagsSpawned = 0;

	public BAG_Grid grid
	{
		get { return this.bag.grid; }
	}

	void Awake()
	{
		Managers.Game.currentShift = this;
		this.NewBag();
	}

	void OnEnable()
	{
		EventManager.AddListener(this.OnBagFinished, EventKind.EventBagFinished);
	}

	void OnDisable()
	{
		EventManager.RemoveListener(this.OnBagFinished, EventKind.EventBagFinished);
	}

	public bool IsShiftFailed()
	{
		return this.failureCondition != null;
	}

	/// <summary>
	/// The bag in play is the last of the shift's bags.
	/// </summary>
	public bool ReachedShiftEnd()
	{
		return this.bagsSpawned >= this.bagCount;
	}

	public bool ShouldSpawnNewBag()
	{
		return !this.IsShiftFailed() && !this.ReachedShiftEnd();
	}

	public void NewBag()
	{
		GameObject bagObject = (GameObject)GameObject.Instantiate(this.bagPrefab);
		this.bag = bagObject.GetComponent<Bag>();
		this.bagsSpawned++;
	}

	/// <summary>
	/// A failed shift, or the last bag finished, ends the gameplay; userInfo tells victory.
	/// </summary>
	private void OnBagFinished(EventBase evt)
	{
		bool lastBagFinished = this.ReachedShiftEnd() && (this.bag == null || this.bag.bagData == evt.userInfo);
		if (this.IsShiftFailed() || lastBagFinished)
		{
			EventManager.FireEvent(new EventBase(EventKind.EventGameplayFinished, !this.IsShiftFailed()));
		}
	}
}

/// <summary>
/// The kinds of game events that EventManager hands to listeners.
/// </summary>
public enum EventKind
{
	EventGroceryAdded,
	EventGroceryBroken,
	EventGamePaused,
	EventBagCheckStarted,
	EventBagCheckFinished,
	EventBagFinished,
	EventGameplayFinished,
}

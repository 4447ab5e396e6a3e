using System;
using System.Collections.Generic;

/// <summary>
/// Hands each fired event to every listener of its kind.
/// </summary>
public static class EventManager
{
	private static Dictionary<EventKind, List<Action<EventBase>>> listeners = new Dictionary<EventKind, List<Action<EventBase>>>();

	public static void AddListener(Action<EventBase> listener, EventKind kind)
	{
		if (!listeners.ContainsKey(kind))
		{
			listeners[kind] = new List<Action<EventBase>>();
		}
		listeners[kind].Add(listener);
	}

	public static void RemoveListener(Action<EventBase> listener, EventKind kind)
	{
		if (listeners.ContainsKey(kind))
		{
			listeners[kind].Remove(listener);
		}
	}

	public static void FireEvent(EventBase evt)
	{
		if (listeners.ContainsKey(evt.type))
		{
			// A copy, since a listener may add or remove listeners.
			foreach (Action<EventBase> listener in listeners[evt.type].ToArray())
			{
				listener(evt);
			}
		}
	}
}

// Part of the plugin stand-ins: the manager component of a native plugin, which hands the plugin's
// callbacks to the game on a later frame, from its Update, as a native plugin's manager does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class StandInManager<T> : MonoBehaviour where T : StandInManager<T>
{
	private static readonly Queue<KeyValuePair<int, Action>> pending = new Queue<KeyValuePair<int, Action>>();

	/// <summary>
	/// Queues a callback for a later frame; it waits while no manager component exists.
	/// </summary>
	public static void Post(Action callback)
	{
		pending.Enqueue(new KeyValuePair<int, Action>(Time.frameCount, callback));
	}

	/// <summary>
	/// Calls a plugin event's handlers, if any.
	/// </summary>
	public static void Raise<V>(Action<V> handler, V value)
	{
		if (handler != null)
		{
			handler(value);
		}
	}

	private void Update()
	{
		while (pending.Count > 0 && pending.Peek().Key < Time.frameCount)
		{
			pending.Dequeue().Value();
		}
	}

	protected virtual void OnDestroy()
	{
		pending.Clear();
	}
}

/// <summary>
/// Part of the store stand-ins: nothing is paid for unless a test marks a product id paid, which
/// lets the next purchase of that id succeed.
/// </summary>
public static class BillingStandIn
{
	private static readonly HashSet<string> paid = new HashSet<string>();

	public static void MarkPaid(string productId)
	{
		paid.Add(productId);
	}

	internal static bool Pay(string productId)
	{
		return paid.Remove(productId);
	}
}

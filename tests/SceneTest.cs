/*
 * Base class for scene tests that resets the engine host, PlayerPrefs and the build settings
 * before each test. It records every fired event through a single delegate, so Dispose can
 * unsubscribe exactly that listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A new player for each test: an empty scene, empty PlayerPrefs, the default build, and a record
/// of the events fired.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly List<EventBase> fired = new List<EventBase>();
	/// <summary>
	/// Kept as a field because RemoveListener needs the same delegate instance that was added.
	/// </summary>
	private readonly Action<EventBase> record;

	protected SceneTest()
	{
		EngineHost.Reset();
		// A per-process temp path keeps concurrent test processes from sharing prefs.
		EngineHost.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId, "prefs.txt");
		PlayerPrefs.DeleteAll();
		Application.isEditor = false;
		BuildSettings.BuildTarget = HVBuildTarget.Android;
		BuildSettings.BuildVariant = HVBuildVariant.Lite;
		BuildSettings.BuildLanguage = HVBuildLanguage.Default;
		BuildSettings.BuildAdvertising = HVBuildAdvertising.Chartboost;
		this.record = evt => this.fired.Add(evt);
		foreach (EventKind kind in Enum.GetValues(typeof(EventKind)))
		{
			EventManager.AddListener(this.record, kind);
		}
	}

	public virtual void Dispose()
	{
		foreach (EventKind kind in Enum.GetValues(typeof(EventKind)))
		{
			EventManager.RemoveListener(this.record, kind);
		}
		EngineHost.Reset();
	}

	protected List<EventKind> Fired(params EventKind[] leaveOut)
	{
		// Returns the event kinds in firing order, with any kind in leaveOut dropped.
		return this.fired.ConvertAll(evt => evt.type).FindAll(kind => Array.IndexOf(leaveOut, kind) < 0);
	}
}

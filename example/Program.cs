// The example plays the host's part: it builds the scene objects in code, as a scene would hold
// them, runs frames on the engine stand-in, and calls what the player and the rest of the game
// would call. See README.md for the commands.
using System;
using PlayerIOClient;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		switch (args.Length > 0 ? args[0] : "")
		{
			case "connect":
				return Connect(args);
			default:
				Console.Error.WriteLine("usage: Example connect <gameId> <connectionId> <userId>");
				return 2;
		}
	}

	/// <summary>
	/// Job 1 and 2: connects through the web API and prints GameFS URLs built from its answer.
	/// </summary>
	private static int Connect(string[] args)
	{
		GameObject host = new GameObject("PlayerIO");
		PlayerIO.UnityInit(host.AddComponent<Host>());
		bool done = false;
		int result = 1;
		PlayerIO.Connect(args[1], args[2], args[3], null, null, client =>
		{
			foreach (string path in new[] { "/index.html", "/images/logo.png" })
			{
				Console.WriteLine("GameFS " + path + ": " + client.GameFS.GetUrl(path) + "  secure: " + client.GameFS.GetUrl(path, true));
			}
			result = 0;
			done = true;
		}, error =>
		{
			Console.WriteLine("Connect failed: " + error.Message);
			done = true;
		});
		EngineHost.RunUntil(() => done, 30000);
		return result;
	}

	private class Host : MonoBehaviour
	{
	}
}

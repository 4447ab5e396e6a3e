// Stand-in for the Unity engine's runtime services: Time, Debug, Input, PlayerPrefs, Resources,
// Application and WWW. WWW makes real HTTP requests; the rest is kept in memory or in plain files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Input
	{
		/// <summary>
		/// The device tilt; a desktop player has none.
		/// </summary>
		public static Vector3 acceleration
		{
			get { return Vector3.zero; }
		}
	}

	public static class Application
	{
		/// <summary>
		/// False: this is a player, not the editor. Only a test sets it.
		/// </summary>
		public static bool isEditor { get; set; }
	}

	/// <summary>
	/// Kept in the file EngineHost.PlayerPrefsPath names, written on every change.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> prefs;
		private static string loadedFrom;

		private static Dictionary<string, string> Prefs
		{
			get
			{
				if (loadedFrom != EngineHost.PlayerPrefsPath)
				{
					loadedFrom = EngineHost.PlayerPrefsPath;
					prefs = new Dictionary<string, string>();
					if (File.Exists(loadedFrom))
					{
						foreach (string line in File.ReadAllLines(loadedFrom))
						{
							string[] pair = line.Split('\t');
							prefs[pair[0]] = pair[1];
						}
					}
				}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			return Prefs.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value.ToString();
			Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedFrom)));
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Prefs)
			{
				lines.Add(pair.Key + "\t" + pair.Value);
			}
			File.WriteAllLines(loadedFrom, lines);
		}
	}

	/// <summary>
	/// Loads assets from the Resources folder beside the program; a .wav file is an AudioClip.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
			if (!File.Exists(file))
			{
				return null;
			}
			AudioClip clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(file);
			return clip;
		}
	}

	/// <summary>
	/// A real HTTP POST of its body with its headers; a coroutine that yields it resumes when done.
	/// </summary>
	public class WWW
	{
		private static readonly HttpClient http = new HttpClient();
		private volatile bool finished;

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
			request.Content = new ByteArrayContent(postData);
			if (headers != null)
			{
				foreach (DictionaryEntry header in headers)
				{
					request.Headers.TryAddWithoutValidation((string)header.Key, (string)header.Value);
				}
			}
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = await http.SendAsync(request);
					this.bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						this.error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					this.error = e.Message;
				}
				this.finished = true;
			});
		}

		public bool isDone
		{
			get { return this.finished; }
		}

		public string error { get; private set; }

		public byte[] bytes { get; private set; }
	}
}

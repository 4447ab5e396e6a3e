// Stand-in for what the Unity player does and has no API for: it keeps the scene, runs the
// lifecycle messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) and coroutines, and
// runs frames in which time moves a fixed step. The host program (the example, or a test) calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Seconds of game time that one frame moves.
		/// </summary>
		public static float frameTime = 1f / 30f;

		/// <summary>
		/// Where PlayerPrefs are kept, as a desktop player keeps them in the user's folder.
		/// </summary>
		public static string PlayerPrefsPath = System.IO.Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "PlayerPrefs.txt");

		private static readonly List<Component> live = new List<Component>();
		private static readonly List<Coroutine> routines = new List<Coroutine>();

		/// <summary>
		/// A prefab asset: its hierarchy is built by parenting children under it before adding their
		/// components; nothing in it is awake until Object.Instantiate copies it into the scene.
		/// </summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.isPrefab = true;
			return prefab;
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			Time.timeSinceLevelLoad += frameTime;
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.started && Alive(mb))
				{
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator routine)
					{
						StartCoroutine(mb, routine);
					}
				}
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && Alive(mb))
				{
					Call(mb, "Update");
				}
			}
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.owner == null || co.done)
				{
					routines.Remove(co);
				}
				else if (Ready(co))
				{
					Step(co);
				}
			}
			foreach (Component c in live.ToArray())
			{
				if (c is Rigidbody body && !body.destroyed && !body.isKinematic)
				{
					body.transform.position += body.velocity * frameTime;
				}
			}
			live.RemoveAll(c => c.destroyed);
			if (routines.Exists(co => co.wait is WWW))
			{
				// A web request is pending: let real time pass too.
				Thread.Sleep(1);
			}
		}

		/// <summary>
		/// Runs frames until the condition holds, at most maxFrames; tells whether it held.
		/// </summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !condition(); i++)
			{
				Frame();
			}
			return condition();
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - 0.0001f)
			{
				Frame();
			}
		}

		/// <summary>
		/// Sends a message such as OnApplicationPause or OnLevelWasLoaded to every live MonoBehaviour.
		/// </summary>
		public static void SendMessage(string method, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (Alive(mb))
				{
					Call(mb, method, args);
				}
			}
		}

		/// <summary>
		/// Sets a serialized field, public or not, as loading a scene's saved data does.
		/// </summary>
		public static void SetSerialized(Object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>
		/// Destroys every object and forgets all time, as loading an empty scene in a new player.
		/// </summary>
		public static void Reset()
		{
			foreach (Component c in live.ToArray())
			{
				if (!c.gameObject.destroyed && c.transform.parent == null)
				{
					Destroy(c.gameObject);
				}
			}
			live.Clear();
			routines.Clear();
			Time.time = Time.timeSinceLevelLoad = Time.deltaTime = 0;
			Time.frameCount = 0;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			routines.Add(co);
			Step(co);
			return co;
		}

		private static void Step(Coroutine co)
		{
			if (!co.routine.MoveNext())
			{
				co.done = true;
				return;
			}
			co.wait = co.routine.Current;
			co.frame = Time.frameCount;
			if (co.wait is WaitForSeconds seconds)
			{
				co.resumeAt = Time.time + seconds.seconds;
			}
		}

		private static bool Ready(Coroutine co)
		{
			if (co.wait is WaitForSeconds)
			{
				return Time.time >= co.resumeAt - 0.0001f;
			}
			if (co.wait is WWW www)
			{
				return www.isDone;
			}
			if (co.wait is Coroutine inner)
			{
				return inner.done || inner.owner == null;
			}
			return Time.frameCount > co.frame;
		}

		internal static void Added(Component c)
		{
			live.Add(c);
			if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
			{
				Enable(mb);
			}
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (go.activeInHierarchy == was)
			{
				return;
			}
			foreach (MonoBehaviour mb in Behaviours(go))
			{
				if (!was)
				{
					Enable(mb);
				}
				else if (mb.enabled)
				{
					Call(mb, "OnDisable");
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool value)
		{
			if (mb != null && mb.awoken && mb.gameObject.activeInHierarchy)
			{
				Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour mb && mb.enabled && c.gameObject.activeInHierarchy)
				{
					Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			if (go.activeInHierarchy)
			{
				foreach (MonoBehaviour mb in Behaviours(go))
				{
					if (mb.enabled)
					{
						Call(mb, "OnDisable");
					}
					Call(mb, "OnDestroy");
				}
			}
			Transform parent = go.transform.parent;
			if (parent != null)
			{
				parent.children.Remove(go.transform);
			}
			MarkDestroyed(go);
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children)
			{
				MarkDestroyed(child.gameObject);
			}
		}

		private static void Enable(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed)
			{
				Call(mb, "OnEnable");
			}
		}

		private static bool Alive(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in live)
			{
				if (c is MonoBehaviour mb)
				{
					list.Add(mb);
				}
			}
			return list;
		}

		/// <summary>
		/// The behaviours of root and of its descendants that are active below it.
		/// </summary>
		private static List<MonoBehaviour> Behaviours(GameObject root)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in root.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					list.Add(mb);
				}
			}
			foreach (Transform child in root.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					list.AddRange(Behaviours(child.gameObject));
				}
			}
			return list;
		}

		/// <summary>
		/// Calls a message method of any visibility, declared on the type or a base type.
		/// </summary>
		private static object Call(object target, string method, params object[] args)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == method && m.GetParameters().Length == args.Length)
					{
						try
						{
							return m.Invoke(target, args);
						}
						catch (TargetInvocationException e)
						{
							// Unity logs an exception thrown by a script and goes on with the frame.
							Debug.LogError(e.InnerException);
							return null;
						}
					}
				}
			}
			return null;
		}

		#region Serialization
		/// <summary>
		/// Copies a GameObject's hierarchy: serialized data by value, references into the copied
		/// hierarchy pointed at the copies, then wakes the copy.
		/// </summary>
		internal static Object Clone(Object original)
		{
			GameObject source = (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyHierarchy(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component from && !(from is Transform))
				{
					foreach (FieldInfo f in SerializedFields(from.GetType()))
					{
						f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
					}
				}
			}
			foreach (object o in map.Values)
			{
				if (o is Component c)
				{
					live.Add(c);
				}
			}
			if (copy.activeInHierarchy)
			{
				foreach (MonoBehaviour mb in Behaviours(copy))
				{
					Enable(mb);
				}
			}
			return copy;
		}

		private static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (!source.activeSelf)
			{
				copy.SetActive(false);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			for (int i = 1; i < source.components.Count; i++)
			{
				Component from = source.components[i];
				Component c = (Component)Activator.CreateInstance(from.GetType());
				c.gameObject = copy;
				if (from is Behaviour b)
				{
					((Behaviour)c).enabled = b.enabled;
				}
				copy.components.Add(c);
				map[from] = c;
			}
			foreach (Transform child in source.transform.children)
			{
				Transform childCopy = CopyHierarchy(child.gameObject, map).transform;
				Vector3 local = childCopy.localPosition;
				childCopy.parent = copy.transform;
				childCopy.localPosition = local;
			}
			return copy;
		}

		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			if (value is Object)
			{
				object copy;
				return map.TryGetValue(value, out copy) ? copy : value;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			object result = Activator.CreateInstance(value.GetType(), true);
			if (value is IList list)
			{
				foreach (object item in list)
				{
					((IList)result).Add(CopyValue(item, map));
				}
				return result;
			}
			foreach (FieldInfo f in SerializedFields(value.GetType()))
			{
				f.SetValue(result, CopyValue(f.GetValue(value), map));
			}
			return result;
		}

		/// <summary>
		/// Gives every null serialized list, array or [Serializable] class field a new empty value.
		/// </summary>
		internal static void FillSerialized(object target, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				if (typeof(Object).IsAssignableFrom(t) || t == typeof(string) || t.IsValueType || depth > 6)
				{
					continue;
				}
				object value = f.GetValue(target);
				if (value == null)
				{
					value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
					f.SetValue(target, value);
				}
				if (!(value is IList))
				{
					FillSerialized(value, depth + 1);
				}
			}
		}

		/// <summary>
		/// Public or [SerializeField] instance fields of a serializable type, as Unity serializes
		/// them; the engine's own Object and Component fields are left out.
		/// </summary>
		private static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && Serializable(f.FieldType))
					{
						fields.Add(f);
					}
				}
			}
			return fields;
		}

		private static bool Serializable(Type t)
		{
			if (t.IsArray)
			{
				return Serializable(t.GetElementType());
			}
			if (t.IsGenericType)
			{
				return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			}
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "System");
		}
		#endregion
	}
}

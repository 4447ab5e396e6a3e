// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour). It is not Unity: it keeps the scene in lists that EngineHost walks.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		/// <summary>
		/// A component's name is its GameObject's, as in Unity.
		/// </summary>
		public string name
		{
			get { return this is Component c ? c.gameObject.name : this.objectName; }
			set { this.objectName = value; }
		}

		/// <summary>
		/// As in Unity, a destroyed object compares equal to null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static Object Instantiate(Object original)
		{
			return EngineHost.Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = EngineHost.Clone(original);
			Transform t = ((GameObject)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			EngineHost.Destroy(obj);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			this.components.Add(t);
		}

		public Transform transform
		{
			get { return (Transform)this.components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return this.active; }
		}

		/// <summary>
		/// False under a prefab root: a prefab is an asset, not a scene object.
		/// </summary>
		public bool activeInHierarchy
		{
			get
			{
				Transform parent = this.transform.parent;
				return this.active && !this.isPrefab && !this.destroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (value == this.active)
			{
				return;
			}
			bool was = this.activeInHierarchy;
			this.active = value;
			EngineHost.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)this.AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			EngineHost.FillSerialized(c);
			this.components.Add(c);
			EngineHost.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in this.components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = this.GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Depth first, this object first; inactive objects are left out, as in Unity.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			// Only activeSelf is checked here, so called on an object whose own flag is on but
			// whose parent is inactive, this still returns that object's components and its active
			// children's. Unity tests activeInHierarchy and would return none of them.
			if (this.activeSelf)
			{
				foreach (Component c in this.components)
				{
					if (c is T t)
					{
						found.Add(t);
					}
				}
				foreach (Transform child in this.transform)
				{
					found.AddRange(child.gameObject.GetComponentsInChildren<T>());
				}
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return this.gameObject.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return this.gameObject.GetComponent<Rigidbody>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return this.gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return this.gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return this.gameObject.GetComponentsInChildren<T>();
		}
	}

	/// <summary>
	/// Positions add up the parent chain; rotation and scale are kept but not applied to children.
	/// </summary>
	public sealed class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return this.parentTransform; }
			set
			{
				// Keeps the world position, as Unity does.
				Vector3 world = this.position;
				if (this.parentTransform != null)
				{
					this.parentTransform.children.Remove(this);
				}
				this.parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				this.position = world;
			}
		}

		public Vector3 position
		{
			get { return this.parentTransform == null ? this.localPosition : this.parentTransform.position + this.localPosition; }
			set { this.localPosition = this.parentTransform == null ? value : value - this.parentTransform.position; }
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(this.children).GetEnumerator();
		}
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get { return this.isEnabled; }
			set
			{
				if (value != this.isEnabled)
				{
					this.isEnabled = value;
					EngineHost.EnabledChanged(this as MonoBehaviour, value);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}
	}

	/// <summary>
	/// Handle of a running coroutine; yielding it waits until it ends.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal int frame;
		internal float resumeAt;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}

// Stand-in for the Unity engine's core (UnityEngine): objects, game objects, components, behaviours
// and transforms, with only the members that the game's scripts, the example and the other
// stand-ins call. The engine itself is not rebuilt; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object counts as null, as in the engine.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return (!a && !b) || ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		/// <summary>
		/// Only a game object can be copied here: a component throws on the cast, where Unity
		/// copies its game object and returns the copy's component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)(Object)Engine.Clone((GameObject)(Object)original);
		}

		/// <summary>
		/// The rotation argument is ignored and the copy's angles are set to zero, unlike Unity,
		/// which gives the copy that rotation.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject copy = Engine.Clone((GameObject)(Object)original);
			copy.transform.position = position;
			copy.transform.eulerAngles = Vector3.zero;
			return (T)(Object)copy;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		/// <summary>
		/// A component also throws on the cast here, where Unity removes just that component.
		/// </summary>
		public static void Destroy(Object obj, float t) { Engine.Destroy((GameObject)obj, t); }

		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Find<T>(true); }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool active = true;
		internal bool asset;
		internal readonly List<Component> components = new List<Component>();

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			transform = Attach(new Transform());
			if (!asset)
				Engine.objects.Add(this);
		}

		internal T Attach<T>(T c) where T : Component
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public void SetActive(bool value)
		{
			active = value;
			Engine.Refresh(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = Attach(new T());
			Engine.Refresh(this);
			return c;
		}

		public void SendMessage(string methodName)
		{
			foreach (Component c in components.ToArray())
				Engine.Send(c, methodName);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
				if (go.tag == tag && go.activeInHierarchy)
					list.Add(go);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
				return;
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.children)
				Collect(child, includeInactive, list);
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		// Awake called; OnEnable called and not yet undone by OnDisable; Start called.
		internal bool awoken, on, started;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; Engine.Refresh(gameObject); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartRoutine(this, routine);
		}

		// The method is found by its name; one that returns no IEnumerator is simply called.
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			object result = m.Invoke(this, null);
			return result is IEnumerator e ? Engine.StartRoutine(this, e, methodName) : null;
		}

		// Stops this behaviour's coroutines that were started by this name.
		public void StopCoroutine(string methodName)
		{
			Engine.StopRoutines(this, methodName);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal float resumeAt;
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		Vector3 euler;

		public Transform parent { get { return parentT; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// Adds only the parent's position, without the parent's rotation or scale that Unity
		/// applies.
		/// </summary>
		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public Vector3 eulerAngles
		{
			get { return euler; }
			set { euler = new Vector3(value.x % 360 + (value.x < 0 ? 360 : 0), value.y % 360 + (value.y < 0 ? 360 : 0), value.z % 360 + (value.z < 0 ? 360 : 0)); }
		}

		public void Rotate(Vector3 eulers) { eulerAngles = euler + eulers; }

		// Moves along the object's own axes, turned as the engine turns them: z, then x, then y.
		public void Translate(float x, float y, float z)
		{
			Vector3 v = Turn(new Vector3(x, y, z), euler.z * Mathf.Deg2Rad, 0, 1);
			v = Turn(v, euler.x * Mathf.Deg2Rad, 1, 2);
			v = Turn(v, -euler.y * Mathf.Deg2Rad, 0, 2);
			position = position + v;
		}

		static Vector3 Turn(Vector3 v, float angle, int a, int b)
		{
			float[] c = { v.x, v.y, v.z };
			float p = c[a], q = c[b];
			c[a] = p * (float)Math.Cos(angle) - q * (float)Math.Sin(angle);
			c[b] = p * (float)Math.Sin(angle) + q * (float)Math.Cos(angle);
			return new Vector3(c[0], c[1], c[2]);
		}

		public Transform Find(string n)
		{
			foreach (Transform child in children)
				if (child.gameObject.name == n)
					return child;
			return null;
		}

		public void SetParent(Transform p)
		{
			Vector3 world = position;
			if (parentT != null)
				parentT.children.Remove(this);
			parentT = p;
			if (p != null)
				p.children.Add(this);
			position = world;
		}
	}
}

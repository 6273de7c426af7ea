// Stand-in for Unity's engine (UnityEngine): GameObject, Component, Behaviour and MonoBehaviour (component registry, activation, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool isAsset;      // the root of a prefab made by Engine.NewPrefab: not in the scene
		internal bool keepOnLoad;   // DontDestroyOnLoad

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];

		public GameObject gameObject => this;

		public bool activeSelf => activeFlag;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.activeFlag || t.gameObject.destroyed)
						return false;
				return true;
			}
		}

		// False for prefab assets (and everything under them) and for destroyed objects.
		internal bool InScene => !destroyed && !transform.Root().gameObject.isAsset;

		public void SetActive(bool value)
		{
			if (activeFlag == value)
				return;
			activeFlag = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			FillSerializedDefaults(c, 0);
			Attach(c);
			if (c is Behaviour b)
				Engine.UpdateState(b);
			return c;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (c is Behaviour b)
				Engine.behaviours.Add(b);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T found)
					return found;
			return default(T);
		}

		// For start/ (scene wiring).
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		// Searches this object and its children depth first, active objects only.
		public T GetComponentInChildren<T>()
		{
			var found = new List<T>();
			Collect(transform, found, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(transform, found, false);
			return found.ToArray();
		}

		static bool Collect<T>(Transform t, List<T> found, bool firstOnly)
		{
			if (!t.gameObject.activeInHierarchy)
				return false;
			foreach (Component c in t.gameObject.components)
			{
				if (c is T match)
				{
					found.Add(match);
					if (firstOnly)
						return true;
				}
			}
			foreach (Transform child in t.children)
				if (Collect(child, found, firstOnly))
					return true;
			return false;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;

		public Transform transform => owner?.transform;

		public string tag
		{
			get => owner.tag;
			set => owner.tag = value;
		}

		internal override string GetName() => owner != null ? owner.name : base.GetName();

		internal override void SetName(string value)
		{
			if (owner != null)
				owner.name = value;
			else
				base.SetName(value);
		}

		public T GetComponent<T>() => owner.GetComponent<T>();

		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool awoken;   // Awake has run
		internal bool isOn;     // OnEnable has run (and OnDisable not since)
		internal bool started;  // Start has run

		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				Engine.UpdateState(this);
			}
		}

		public bool isActiveAndEnabled => !destroyed && enabledFlag && owner.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		// Calls the named method (any access, declared here or in a base class) after `time` seconds of game time.
		public void Invoke(string methodName, float time)
		{
			MethodInfo method = Messages.Find(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			Engine.AddInvoke(this, method, time);
		}

		// Whether an Invoke of the named method on this behaviour is still pending.
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Messages.Find(GetType(), methodName);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)Messages.Call(this, method));
		}
	}

	// Finds and calls Unity messages by reflection: any access level, declared in the class or its bases.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name), out MethodInfo found))
					return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (found != null)
						break;
				}
				cache[(type, name)] = found;
				return found;
			}
		}

		// Returns what the method returned; an exception from game code is logged and kept, as Unity logs and carries on.
		internal static object Call(object target, MethodInfo method, params object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Engine.Report(e.InnerException ?? e);
				return null;
			}
		}

		internal static void Send(Behaviour b, string name)
		{
			MethodInfo method = Find(b.GetType(), name);
			if (method == null)
				return;
			object result = Call(b, method);
			if (result is IEnumerator routine && b is MonoBehaviour mb)
				mb.StartCoroutine(routine);
		}
	}
}

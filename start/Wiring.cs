// The start program's stand-in for the scene and prefab files the engine would load: it builds an
// object for a game component, fills the references the component's code uses (labels, sprites,
// animators, the scene's other roots) and adds the components its code asks for with GetComponent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Wiring
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	static readonly Dictionary<Type, Type[]> askedFor = new Dictionary<Type, Type[]>();

	/// Components of the scene being built, by type, so that a reference goes to the scene's object.
	public static readonly Dictionary<Type, Component> Roots = new Dictionary<Type, Component>();

	/// Field values a scene or prefab file would hold, as "Class.field" -> value.
	public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

	/// Types whose objects start inactive, as they do in the scene files.
	public static readonly HashSet<Type> StartInactive = new HashSet<Type>();

	/// A game class, or an engine or library class of the stand-ins; never the billing service's
	/// stand-in, which answers unpaid whatever is typed.
	public static Type GameType(string name)
	{
		var type = typeof(AbstractUI).Assembly.GetType(name) ?? typeof(Engine).Assembly.GetType(name) ?? typeof(Engine).Assembly.GetType("UnityEngine." + name);
		return type == typeof(Unibiller) || type == typeof(PurchasableItem) ? null : type;
	}

	/// Builds a root object holding the given component, registered for the scene's references.
	public static T Root<T>() where T : Component
	{
		return (T)Root(typeof(T));
	}

	public static Component Root(Type type)
	{
		Component existing;
		if (Roots.TryGetValue(type, out existing) && existing != null) return existing;
		var go = new GameObject(type.Name);
		var component = Add(go, type);
		Roots[type] = component;
		return component;
	}

	/// Fills every root's references once all roots exist, then applies the starting activity.
	public static void Finish()
	{
		foreach (var component in Roots.Values.ToList()) Fill(component, 0);
		foreach (var component in Roots.Values.ToList())
		{
			if (StartInactive.Contains(component.GetType())) component.gameObject.SetActive(false);
		}
	}

	/// A prefab under a Resources path (none when null): an asset object with the given root components, filled.
	public static GameObject Prefab(string path, params Type[] types)
	{
		var go = Engine.NewPrefab(types[0].Name);
		foreach (var component in types.Select(t => Add(go, t)).ToList()) Fill(component, 0);
		if (path != null) Engine.RegisterResource(path, go);
		return go;
	}

	static Component Add(GameObject go, Type type)
	{
		var component = Find(go, type) ?? go.AddComponent(type);
		if (go.GetComponent<Animator>() == null) go.AddComponent<Animator>();
		foreach (var asked in AskedFor(type))
		{
			if (Find(go, asked) == null && !asked.IsAbstract) go.AddComponent(asked);
		}
		return component;
	}

	static Component Find(GameObject go, Type type)
	{
		var found = go.GetComponent(type);
		return found == null ? null : found;
	}

	static void Fill(Component component, int depth)
	{
		for (var type = component.GetType(); type != null && type.Assembly == component.GetType().Assembly; type = type.BaseType)
		{
			foreach (var field in type.GetFields(Fields | BindingFlags.DeclaredOnly))
			{
				object preset;
				if (Values.TryGetValue(type.Name + "." + field.Name, out preset))
				{
					field.SetValue(component, preset is Func<object> make ? make() : preset);
					continue;
				}
				if (!field.IsPublic || field.IsInitOnly || field.GetValue(component) != null && !(field.GetValue(component) is UnityEngine.Object o && o == null)) continue;
				var value = Make(component, field.FieldType, field.Name, depth);
				if (value != null) field.SetValue(component, value);
			}
		}
	}

	static object Make(Component owner, Type type, string name, int depth)
	{
		if (type == typeof(GameObject)) return Child(owner, name).gameObject;
		if (type == typeof(Transform)) return Child(owner, name);
		if (type == typeof(Sprite)) return SceneFiles.Blank();
		if (type == typeof(AudioClip)) return AudioClip.Create(name, 1f);
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
		{
			Component root;
			if (Roots.TryGetValue(type, out root) && root != null) return root;
			var own = Find(owner.gameObject, type);
			if (own != null) return own;
			if (depth > 2) return null;
			// A part whose code asks its own object for the owner's component lives on the owner's object.
			var child = AskedFor(type).Any(t => t.IsInstanceOfType(owner)) ? owner.gameObject : Child(owner, name).gameObject;
			var component = Add(child, type);
			Fill(component, depth + 1);
			return component;
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			var found = Roots.Values.FirstOrDefault(r => r != null && type.IsInstanceOfType(r));
			return found;
		}
		return null;
	}

	static Transform Child(Component owner, string name)
	{
		var go = owner.gameObject.transform.FindChild(name);
		if (go != null) return go;
		var child = new GameObject(name);
		child.transform.parent = owner.transform;
		return child.transform;
	}

	/// The component types a class's own code asks for with GetComponent<T>, read from its IL.
	static Type[] AskedFor(Type type)
	{
		Type[] result;
		if (askedFor.TryGetValue(type, out result)) return result;
		var found = new HashSet<Type>();
		for (var t = type; t != null && t.Assembly == type.Assembly; t = t.BaseType)
		{
			foreach (var method in t.GetMethods(Fields | BindingFlags.Static | BindingFlags.DeclaredOnly))
			{
				byte[] il;
				try { il = method.GetMethodBody()?.GetILAsByteArray(); } catch { il = null; }
				if (il == null) continue;
				for (int i = 0; i + 4 < il.Length; i++)
				{
					if (il[i] != 0x28 && il[i] != 0x6F) continue;
					int token = BitConverter.ToInt32(il, i + 1);
					MethodBase called;
					try { called = t.Module.ResolveMethod(token, t.IsGenericType ? t.GetGenericArguments() : null, method.IsGenericMethod ? method.GetGenericArguments() : null); }
					catch { continue; }
					if (called is MethodInfo info && info.IsGenericMethod && info.Name == "GetComponent" && (info.DeclaringType == typeof(Component) || info.DeclaringType == typeof(GameObject)))
					{
						// A game component is added only where the class asks its own object for it
						// (this.GetComponent<T>() or this.gameObject.GetComponent<T>()).
						var asked = info.GetGenericArguments()[0];
						bool onSelf = i >= 1 && il[i - 1] == 0x02 || i >= 6 && il[i - 6] == 0x02 && il[i - 5] == 0x28;
						if (typeof(Component).IsAssignableFrom(asked) && (onSelf || asked.Assembly == typeof(Engine).Assembly)) found.Add(asked);
					}
				}
			}
		}
		result = found.ToArray();
		askedFor[type] = result;
		return result;
	}
}

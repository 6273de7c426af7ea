// Stand-in for Unity's engine (UnityEngine): Object (fake-null, Destroy, Instantiate with hierarchy cloning) and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get => GetName();
			set => SetName(value);
		}

		internal virtual string GetName() => objectName;
		internal virtual void SetName(string value) => objectName = value;

		// Fake null: a destroyed object compares equal to null, as in Unity.
		static bool IsNull(Object o) => (object)o == null || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public override string ToString() => name + " (" + GetType().FullName + ")";

		/// <summary>
		/// Destroy and DestroyImmediate both go to Engine.DestroyNow in this stub, whereas Unity
		/// destroys only DestroyImmediate's target at once and holds back Destroy until after the
		/// current Update loop.
		/// </summary>
		public static void Destroy(Object obj) => Engine.DestroyNow(obj);

		public static void Destroy(Object obj, float t) => Engine.DestroyLater(obj, t);

		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.Root().gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

		public static Object Instantiate(Object original) => Clone(original);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Clone(original);
			Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		static Object Clone(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			Engine.deferDepth++;
			try
			{
				root = CloneTree(go, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component c && !(c is Transform))
					{
						CopyFields(c, pair.Value, map, 0);
						FillSerializedDefaults(pair.Value, 0);
					}
				root.name = go.name + "(Clone)";
			}
			finally
			{
				Engine.deferDepth--;
			}
			Engine.Refresh(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name);
			clone.activeFlag = source.activeFlag;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.CopyLocal(source.transform);
			if (parent != null)
				clone.transform.Attach(parent);
			foreach (Component c in source.components.ToArray())
			{
				if (c is Transform)
					continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToArray())
				CloneTree(child.gameObject, clone.transform, map);
			return clone;
		}

		// Copies what Unity serializes. In game classes: the public, non-readonly fields of serializable types
		// (the clone keeps its own initial values for the rest). In the stand-in library classes: every field,
		// as they hold the library's own serialized state. References to objects inside the cloned hierarchy
		// are pointed at their clones; arrays, lists and [Serializable] classes are copied, not shared.
		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			if (source is Behaviour sb)
				((Behaviour)target).enabledFlag = sb.enabledFlag;
			for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || (!standIn && !(f.IsPublic && !f.IsInitOnly && Serializable(f.FieldType))))
						continue;
					f.SetValue(target, Copy(f.GetValue(source), map, depth));
				}
			}
		}

		// Unity's serializer never leaves a serialized field of a game class null unless it is an object
		// reference: strings read "", arrays and lists empty, [Serializable] classes as new instances.
		internal static void FillSerializedDefaults(object target, int depth)
		{
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !Serializable(f.FieldType) || f.GetValue(target) != null)
						continue;
					Type type = f.FieldType;
					if (type == typeof(string))
						f.SetValue(target, "");
					else if (type.IsArray)
						f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
					else if (type.IsGenericType)
						f.SetValue(target, Activator.CreateInstance(type));
					else if (!type.IsValueType && !typeof(Object).IsAssignableFrom(type) && depth < 7 && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						object value = Activator.CreateInstance(type, true);
						FillSerializedDefaults(value, depth + 1);
						f.SetValue(target, value);
					}
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType)
				return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsValueType && t.Namespace == "UnityEngine")
				return true;
			return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object clone) ? clone : o;
				case string _:
				case Delegate _:
					return value;
				case Array array:
					var copy = (Array)array.Clone();
					if (!array.GetType().GetElementType().IsValueType)
						for (int i = 0; i < copy.Length; i++)
							copy.SetValue(Copy(copy.GetValue(i), map, depth), i);
					return copy;
			}
			Type type = value.GetType();
			if (type.IsValueType)
				return value;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(Copy(item, map, depth));
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var dictionary = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry entry in (IDictionary)value)
					dictionary[Copy(entry.Key, map, depth)] = Copy(entry.Value, map, depth);
				return dictionary;
			}
			if (type.IsSerializable && type.Assembly != typeof(object).Assembly && depth < 7 && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object deep = Activator.CreateInstance(type, true);
				CopyFields(value, deep, map, depth + 1);
				return deep;
			}
			return value;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		// The required type; start/ reads it for scene wiring.
		public Type m_Type0;

		/// <summary>
		/// Only the one-type constructor is here, so only m_Type0 is ever set. Unity's
		/// RequireComponent also has constructors taking two or three types, which fill m_Type1 and
		/// m_Type2.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute
	{
	}
}

// Stand-in for Unity's engine (UnityEngine): AndroidJavaObject and AndroidJavaClass (no Java here: calls log, are recorded
// in AndroidJavaObject.Calls and return empty values).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// There is no Java VM. Every call and field read logs and returns an empty value of the asked type: a
	// Java object reads as a fresh empty stand-in object (so chains such as GetStatic(...).Call(...) never
	// throw), an array as an empty array, a string as "", anything else as default(T).
	public class AndroidJavaObject : IDisposable
	{
		// Every call and field read, as "<class> <Call|CallStatic|Get|GetStatic> <name>".
		public static readonly List<string> Calls = new List<string>();

		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) => Empty<ReturnType>("Call " + methodName);

		public void Call(string methodName, params object[] args) => Log("Call " + methodName);

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Empty<ReturnType>("CallStatic " + methodName);

		public void CallStatic(string methodName, params object[] args) => Log("CallStatic " + methodName);

		public FieldType Get<FieldType>(string fieldName) => Empty<FieldType>("Get " + fieldName);

		public FieldType GetStatic<FieldType>(string fieldName) => Empty<FieldType>("GetStatic " + fieldName);

		public void Dispose()
		{
		}

		T Empty<T>(string what)
		{
			Log(what);
			Type t = typeof(T);
			if (t == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(className + "." + what);
			if (t == typeof(string))
				return (T)(object)"";
			if (t.IsArray)
				return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
			return default(T);
		}

		void Log(string what)
		{
			Calls.Add(className + " " + what);
			Debug.Log("AndroidJava " + className + " " + what + " (no Java: empty result)");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

// Stand-in for Unity's engine (UnityEngine): AndroidJavaObject and AndroidJavaClass (no Java here: calls log and return default values).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Log("Call " + methodName);
			return default(ReturnType);
		}

		public void Call(string methodName, params object[] args) => Log("Call " + methodName);

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Log("CallStatic " + methodName);
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args) => Log("CallStatic " + methodName);

		public FieldType Get<FieldType>(string fieldName)
		{
			Log("Get " + fieldName);
			return default(FieldType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Log("GetStatic " + fieldName);
			return default(FieldType);
		}

		public void Dispose()
		{
		}

		void Log(string what) => Debug.Log("AndroidJava " + className + " " + what + " (no Java: default result)");
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

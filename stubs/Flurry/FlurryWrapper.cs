// Stand-in for the Flurry analytics plugin (FlurryPluginWrapperN.FlurryWrapperiOSN for iOS, global
// FlurryWrapperN for Android): sessions and events are printed and recorded in Calls; nothing is
// sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace FlurryPluginWrapperN
{
	public static class FlurryWrapperiOSN
	{
		public static readonly List<string> Calls = new List<string>();

		public static void StartSession(string apiKey)
		{
			Record(Calls, "StartSession " + apiKey);
		}

		public static void LogEvent(string eventId)
		{
			Record(Calls, "LogEvent " + eventId);
		}

		internal static void Record(List<string> calls, string call)
		{
			calls.Add(call);
			Debug.Log("Flurry " + call);
		}
	}
}

public static class FlurryWrapperN
{
	public static readonly List<string> Calls = new List<string>();

	public static void StartSession(string apiKey)
	{
		FlurryPluginWrapperN.FlurryWrapperiOSN.Record(Calls, "StartSession " + apiKey);
	}

	public static void LogEvent(string eventId)
	{
		FlurryPluginWrapperN.FlurryWrapperiOSN.Record(Calls, "LogEvent " + eventId);
	}
}

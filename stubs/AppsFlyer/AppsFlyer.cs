// Stand-in for the AppsFlyer analytics plugin (global AppsFlyer): every call is printed and
// recorded in Calls; nothing is sent anywhere and no conversion data is delivered.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static readonly List<string> Calls = new List<string>();

	public static void init(string devKey)
	{
		Record("init " + devKey);
	}

	public static void setIsDebug(bool isDebug)
	{
		Record("setIsDebug " + isDebug);
	}

	public static void setAppID(string appId)
	{
		Record("setAppID " + appId);
	}

	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
	{
		Record("loadConversionData " + callbackObject + " " + callbackMethod + " " + callbackFailedMethod);
	}

	public static void trackAppLaunch()
	{
		Record("trackAppLaunch");
	}

	public static void trackEvent(string eventName, string eventValue)
	{
		Record("trackEvent " + eventName + " " + eventValue);
	}

	static void Record(string call)
	{
		Calls.Add(call);
		Debug.Log("AppsFlyer " + call);
	}
}

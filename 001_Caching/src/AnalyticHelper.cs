/*
 * Wraps AppsFlyer analytics behind static calls: Init sets up the tracker, requests conversion
 * data and records the launch, and later calls log named events.
 */
using UnityEngine;

public class AnalyticHelper : MonoBehaviour {

	public static void Init () {	
		AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setIsDebug (false);
		AppsFlyer.setAppID("YOUR_APP_ID");
		AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", 
		                             "didReceiveConversionData", 
		                             "didReceiveConversionDataWithError");
		AppsFlyer.trackAppLaunch ();
	}

	/// <summary>
	/// The event name is the runtime class name plus ".Start", so an object of class Foo logs
	/// "Foo.Start".
	/// </summary>
	public static void TrackStart (object obj) {
		AppsFlyer.trackEvent (obj.GetType ().Name + ".Start",string.Empty);
	}

	public static void TrackEvent (string name) {
		AppsFlyer.trackEvent (name,string.Empty);
	}

	public static void TrackEvent (string name, string value) {
		AppsFlyer.trackEvent (name,value);
	}
}

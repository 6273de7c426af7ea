/*
 * Opens Android's share chooser with a plain-text send intent that carries the given subject and
 * url, started from Unity's current activity; on any other platform the call does nothing.
 */
using UnityEngine;

public class ShareHelper
{
	public static void ShareLink(string subject, string url)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), url);
			
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			
			// Wrapping the intent in a chooser lets the user pick the receiving app under the
			// fixed prompt text.
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share this video:");
			currentActivity.Call("startActivity", jChooser);
		}
	}
}

/*
 * Forwards fullscreen, local-notification and music-stop requests from Unity to static methods of
 * one Java helper class, passing the running Unity activity as the first argument of each call.
 * Every method except Log first checks that the player runs on Android and otherwise does nothing.
 */
using UnityEngine;

public class DalberixAndroidHelper : MonoBehaviour {
	
	public static void Log(string msg) {
	}
	
	public static void EnterImmersiveFullscreenMode() {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			// UnityPlayer's static currentActivity field yields the running activity that the Java
			// side receives.
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass jc2 = new AndroidJavaClass("hk.com.renvivel.hachihachi.dalberixandroidhelper.DalberixAndroidHelper");
			jc2.CallStatic("enterImmersiveFullscreenMode", jo);
		}
	}
	
	
	public static void ScheduleLocalNotifiction(string message, long delayInSecond) {
		if (Application.platform == RuntimePlatform.Android) {
			// The Java side takes milliseconds, so a 90 second delay becomes 90000.
			long delayInMillisecond = delayInSecond  * 1000;
			// The package name is sent along with the message and delay to the Java method.
			string packageName = "hk.com.renvivel.hachihachi";
			 
		    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass jc2 = new AndroidJavaClass("hk.com.renvivel.hachihachi.dalberixandroidhelper.DalberixAndroidHelper");
			jc2.CallStatic("scheduleLocalNotification", jo, message, delayInMillisecond, packageName);
		}
	}
	
	
	public static void CancelLocalNotifictions() {
		if (Application.platform == RuntimePlatform.Android) {
		    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass jc2 = new AndroidJavaClass("hk.com.renvivel.hachihachi.dalberixandroidhelper.DalberixAndroidHelper");
			jc2.CallStatic("cancelLocalNotification", jo);
		}
	}
	
	/// <summary>
	/// Only the activity is passed; the Java method needs no other data.
	/// </summary>
	public static void StopMusicPlayer() {
		if (Application.platform == RuntimePlatform.Android) {
		    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass jc2 = new AndroidJavaClass("hk.com.renvivel.hachihachi.dalberixandroidhelper.DalberixAndroidHelper");
			jc2.CallStatic("stopMusicPlayer", jo);
		}
	}
	
}

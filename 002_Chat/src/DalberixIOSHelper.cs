/*
 * Calls native functions linked into the iOS build via __Internal; GenerateExcResource and
 * EnableLocalNotificationIOS8 run only on the iPhone player.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class DalberixIOSHelper {
	
 	[DllImport ("__Internal")]
    private static extern void _GenerateExcResource();
	
 	[DllImport ("__Internal")]
    private static extern void _EnableLocalNotificationIOS8();
	
 	[DllImport ("__Internal")]
    private static extern void _ShareSimpleText(string message);
	

	public static void GenerateExcResource() {
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            _GenerateExcResource();
		}
	}
	
	public static void EnableLocalNotificationIOS8() {
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            _EnableLocalNotificationIOS8();
		}
	}
	
	/// <summary>
	/// Unlike the other two wrappers, this one calls the native function without a platform check.
	/// </summary>
	public static void ShareSimpleText(string message) {
		_ShareSimpleText(message);
	}
	
}

using UnityEngine;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System;

public class TerrysAndroidHelper : MonoBehaviour {

	#if UNITY_ANDROID && !UNITY_EDITOR
	[DllImport ("native")]
	private static extern System.IntPtr getSign(string bundle, string inp);
	#endif

	const string bundleId = "hk.com.renvivel.hachihachi";

	public static string GetAndroidHashedSignature(string timestampAsString)
	{
		string signature = "FATAL:ERROR";

		// java get
		if (signature == "FATAL:ERROR")
			signature = JNIGetSignature ();
		if (signature == "FATAL:ERROR")
			signature = JAVGetSignature ();
		if (signature == "FATAL:ERROR")
			signature = CSGetSignature (bundleId);

		Debug.Log ("C:" + signature);

		return signature;
	}

	public static string JNIGetSignature()
	{
		AndroidJavaClass jc   = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo  = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaClass jc2  = new AndroidJavaClass ("hk.com.renvivel.hachihachi.AppHelper");
		return jc2.CallStatic<string> ("nGetSignature", jo);
	}

	public static string JAVGetSignature()
	{
		AndroidJavaClass jc	= new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo= jc.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaClass jc2= new AndroidJavaClass("hk.com.renvivel.hachihachi.AppHelper");
		return jc2.CallStatic<string> ("jGetSignature", jo);
	}

	public static byte[] RawSign(string package)
	{
		AndroidJavaClass jc	= new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo= jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject pm= jo.Call<AndroidJavaObject>("getPackageManager");
		int   sgins         = pm.GetStatic<int>("GET_SIGNATURES");
		AndroidJavaObject pi= pm.Call<AndroidJavaObject>("getPackageInfo", package, sgins);
		AndroidJavaObject[] singinfo = pi.Get<AndroidJavaObject[]>("signatures");
		if (singinfo != null && singinfo.Length > 0)
			return singinfo [0].Call<byte[]> ("toByteArray");

		return null;
	}

	public static string CSGetSignature(string package)
	{
		byte[] rawcert = RawSign (package);
		if(rawcert!=null)
		{
			AndroidJavaClass certFactoryClass = new AndroidJavaClass ("java.security.cert.CertificateFactory");
			AndroidJavaObject certFactory = certFactoryClass.CallStatic<AndroidJavaObject> ("getInstance", "X.509");
			AndroidJavaObject inStream = new AndroidJavaObject ("java.io.ByteArrayInputStream", rawcert);
			AndroidJavaObject certObj = certFactory.Call<AndroidJavaObject> ("generateCertificate", inStream);
			AndroidJavaObject pubKey = certObj.Call<AndroidJavaObject> ("getPublicKey");
			string text = pubKey.Call<string> ("toString");

			var info = new AndroidJavaObject("java/lang/String", text);
			int startIndex = info.Call<int>("indexOf", "modulus");
			int endIndex = info.Call<int>("indexOf", "public");
			if (startIndex >= 0 && endIndex >= 0)
			{
				string sgin = info.Call<string>("substring", startIndex + 8, endIndex - 1);
				return sgin;
			}
		}
		return "KeyNotFound!";
	}
}

using UnityEngine;
using System;
using System.Collections;
using System.Net;

public class NSLookUpHelper : MonoBehaviour
{
	public string message;

	public void StartNSLookUp()
	{
		message = "";
		StartCoroutine(DoNSLookUp());
	}

	IEnumerator DoNSLookUp()
	{
		// The lookup runs in the background, and the coroutine waits one frame at a time until it
		// completes.
		IAsyncResult lookUp = Dns.BeginGetHostEntry("www.google.com", null, null);
		while (!lookUp.IsCompleted)
		{
			yield return null;
		}
		IPHostEntry host = Dns.EndGetHostEntry(lookUp);
		IPAddress[] ipAddresses = host.AddressList;
		for (int i = 0; i < ipAddresses.Length; i++)
		{
			IPAddress ipAddress = ipAddresses[i];
			message += "\n" + ipAddress;
		}
	}
}

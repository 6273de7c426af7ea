using UnityEngine;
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
		// The lookup blocks here, so the yield only delays writing the addresses by one frame.
		IPHostEntry host = Dns.GetHostEntry("www.google.com");
		yield return null;
		IPAddress[] ipAddresses = host.AddressList;
		for (int i = 0; i < ipAddresses.Length; i++)
		{
			IPAddress ipAddress = ipAddresses[i];
			message += "\n" + ipAddress;
		}
	}
}

/*
 * Resolves a fixed host name, adds each returned address to message and starts one ping coroutine
 * per address. Each ping adds its round-trip time, or the word timeout, to the end of message when
 * it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Net;

public class PingHelper : MonoBehaviour
{
	public string message;

	public void StartPing()
	{
		// 名前解決して、IPアドレスを取得してから、それぞれのping時間を取る
		message = "";
		StartCoroutine(DoLookUp());
	}

	IEnumerator DoLookUp()
	{
		// Resolves the host name in the background before any ping starts.
		System.IAsyncResult lookUp = Dns.BeginGetHostAddresses("www.google.com", null, null);
		while (!lookUp.IsCompleted)
		{
			yield return null;
		}
		IPAddress[] ipAddresses = Dns.EndGetHostAddresses(lookUp);
		if (ipAddresses != null && 0 < ipAddresses.Length)
		{
			foreach (IPAddress address in ipAddresses)
			{
				message += "\n" + address.ToString();
				StartCoroutine(DoPing(address));
			}
		}
	}

	IEnumerator DoPing(IPAddress address)
	{
		float timer = 0;
		bool timedOut = false;
		float timeout = 5;
		Ping ping = new Ping(address.ToString());
		while (!ping.isDone)
		{
			// The timer adds up frame deltas, so a ping still pending after about five seconds of
			// game time is reported as timeout.
			if (timer > timeout)
			{
				timedOut = true;
				break;
			}
			timer += Time.deltaTime;
			yield return null;
		}

		if (timedOut)
		{
			message += " " + "timeout";
		}
		else
		{
			message += " " + ping.time;
		}
	}
}

// Stand-in for the GCM push plugin (global GCM): registration with the push service answers on the
// main thread (Engine.Post) with the stand-in registration id StandInRegistrationId, or an error
// when no sender id is given; toasts are printed. Every call is recorded in Calls. No push message
// ever arrives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GCM
{
	public static string StandInRegistrationId = "standin-gcm-registration-id";

	public static readonly List<string> Calls = new List<string>();

	static Action<string> onError;
	static Action<Dictionary<string, object>> onMessage;
	static Action<string> onRegistered;
	static Action<string> onUnregistered;
	static Action<int> onDeleteMessages;
	static string registrationId;

	public static void Initialize()
	{
		Calls.Add("Initialize");
	}

	public static void SetErrorCallback(Action<string> callback)
	{
		Calls.Add("SetErrorCallback");
		onError = callback;
	}

	public static void SetMessageCallback(Action<Dictionary<string, object>> callback)
	{
		Calls.Add("SetMessageCallback");
		onMessage = callback;
	}

	public static void SetRegisteredCallback(Action<string> callback)
	{
		Calls.Add("SetRegisteredCallback");
		onRegistered = callback;
	}

	public static void SetUnregisteredCallback(Action<string> callback)
	{
		Calls.Add("SetUnregisteredCallback");
		onUnregistered = callback;
	}

	public static void SetDeleteMessagesCallback(Action<int> callback)
	{
		Calls.Add("SetDeleteMessagesCallback");
		onDeleteMessages = callback;
	}

	public static void Register(params string[] senderIds)
	{
		Calls.Add("Register " + string.Join(",", senderIds ?? new string[0]));
		if (senderIds == null || !senderIds.Any(s => !string.IsNullOrEmpty(s)))
		{
			Answer(onError, "INVALID_SENDER");
			return;
		}
		registrationId = StandInRegistrationId;
		Answer(onRegistered, registrationId);
	}

	public static void Unregister()
	{
		Calls.Add("Unregister");
		string id = registrationId ?? "";
		registrationId = null;
		Answer(onUnregistered, id);
	}

	public static void ShowToast(string message)
	{
		Calls.Add("ShowToast " + message);
		Debug.Log("GCM toast: " + message);
	}

	static void Answer(Action<string> callback, string value)
	{
		if (callback != null)
			Engine.Post(() => callback(value));
	}
}

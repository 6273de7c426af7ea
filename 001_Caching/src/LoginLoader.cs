/*
 * Logs a player in by posting to "api/login" through the Loader base class. StartLogin stores the
 * login type, id, MD5 password and both callbacks, then calls StartLoading; the overrides supply
 * the path and the form and receive either the parsed JSON or an error. Success depends on the
 * JSON's boolean "flashback" field. Each outcome clears both listeners afterwards, so one
 * StartLogin call fires at most one callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

public class LoginLoader : Loader
{
	#region TYPES

	public enum LoginType
	{
		Adhoc = 0,
		Facebook = 1,
		Developer = 2
	}

	public delegate void SuccessListener(SimpleJSON.JSONNode playerJson, List<SimpleJSON.JSONNode> songProgressJsons, List<SimpleJSON.JSONNode> playerItemJsons, List<SimpleJSON.JSONNode> missionJsons);
	public delegate void FailureListener();

	#endregion
	#region MEMBERS

	public LoginType loginType;
	public string loginId;
	public string passwordMd5;

	public SuccessListener successListener;
	public FailureListener failureListener;

	#endregion

	#region PUBLIC METHODS

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartLogin(LoginType loginType, string loginId, string passwordMd5, SuccessListener successListener, FailureListener failureListener)
	{
		this.loginType = loginType;
		this.loginId = loginId;
		this.passwordMd5 = passwordMd5;

		this.successListener = successListener;
		this.failureListener = failureListener;

		StartLoading();
	}

	#endregion
	#region OVERRIDE METHODS

	[MethodImpl(MethodImplOptions.NoInlining)]
	override protected string GetApiPath()
	{
		return "api/login";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	override protected WWWForm GetPostData()
	{
		WWWForm postData = new WWWForm();
		// ToString sends the enum name, for example "Facebook" rather than 1.
		postData.AddField("loginType", loginType.ToString());
		postData.AddField("loginId", loginId);
		postData.AddField("passwordMd5", passwordMd5);
		return postData;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	override protected void OnJsonLoaded(SimpleJSON.JSONNode json) 
	{
		// A false "flashback" value counts as a failed login, even though the request itself
		// succeeded.
		if (!json["flashback"].AsBool) 
		{
			if (failureListener != null) failureListener();
			failureListener = null;
			successListener = null;
		} 
		else 
		{
			if (successListener != null)
			{
				SimpleJSON.JSONNode playerJson = json["player"].AsObject;

				List<SimpleJSON.JSONNode> songProgressJsons = new List<SimpleJSON.JSONNode>();

				SimpleJSON.JSONArray songProgresses = json["songs"].AsArray;

				// If the "songs" array is absent, this check leaves songProgressJsons as an empty
				// list rather than null.
				if (songProgresses != null)
				{
					for (int i = 0; i < songProgresses.Count; i++)
					{
						songProgressJsons.Add(songProgresses[i]);
					}
				}

				List<SimpleJSON.JSONNode> playerItemJsons = new List<SimpleJSON.JSONNode>();

				SimpleJSON.JSONArray playerItems = json["playerItems"].AsArray;

				if (playerItems != null)
				{
					for (int i = 0; i < playerItems.Count; i++)
					{
						playerItemJsons.Add(playerItems[i]);
					}
				}

				// The mission list is always passed empty; missions are not read from this
				// response.
				successListener(playerJson, songProgressJsons, playerItemJsons, new List<SimpleJSON.JSONNode>());
			}

			// These are cleared even when no success listener was set, so a late failure cannot
			// fire for this login.
			successListener = null;
			failureListener = null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	override protected void OnLoaderError(ApiFailure failure) 
	{
		if (failureListener != null) failureListener();
		failureListener = null;
		successListener = null;
	}

	#endregion
}

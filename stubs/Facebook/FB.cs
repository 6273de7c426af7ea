// Stand-in for the Facebook SDK for Unity 6.x (global FB and FBResult, namespace Facebook): a sign-in
// service for one stand-in user whose id, name and email are the static StandInUser* settings.
// Nobody is signed in until Login; Login signs the user in and answers on the main thread
// (Engine.Post). API answers "/me?fields=..." with the signed-in user's fields as JSON and records
// "me/photos" uploads; it answers an error while nobody is signed in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }

	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public sealed class FB
{
	public static string StandInUserId = "100000000000001";
	public static string StandInUserName = "Stand-in User";
	public static string StandInUserEmail = "standin.user@example.invalid";

	/// <summary>Every WWWForm posted to "me/photos", in order.</summary>
	public static readonly List<WWWForm> Uploads = new List<WWWForm>();

	static string accessToken;

	public static bool IsInitialized { get; private set; }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		// onHideUnity and authResponse are ignored, so this stub never calls onHideUnity, while
		// the real SDK calls it when a Facebook dialog hides or shows the game.
		IsInitialized = true;
		if (onInitComplete != null)
			Engine.Post(() => onInitComplete());
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		FBResult result;
		if (!IsInitialized)
		{
			result = Failure("FB.Init has not been called");
		}
		else
		{
			accessToken = "standin-token-" + Guid.NewGuid().ToString("N");
			result = new FBResult("{\"success\":true,\"result\":true,\"is_logged_in\":true,\"user_id\":" + Quote(StandInUserId) + ",\"access_token\":" + Quote(accessToken) + ",\"granted_scopes\":" + Quote(scope) + "}");
		}
		Debug.Log("FB login (" + scope + "): " + result.Text);
		Answer(callback, result);
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		// The Dictionary formData is dropped here, since null goes to Call, whereas the real SDK
		// sends those fields with the Graph request.
		Answer(callback, Call(query, method, null));
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
	{
		Answer(callback, Call(query, method, formData));
	}

	static FBResult Call(string query, HttpMethod method, WWWForm form)
	{
		if (accessToken == null)
			return Failure("An active access token must be used to query information about the current user.");
		string[] parts = query.TrimStart('/').Split(new[] { '?' }, 2);
		string path = parts[0];
		Dictionary<string, string> args = (parts.Length > 1 ? parts[1] : "").Split('&').Where(p => p.Length > 0)
			.Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
		if (path == "me" && method == HttpMethod.GET)
		{
			string fieldList;
			if (!args.TryGetValue("fields", out fieldList))
				fieldList = "id,name";
			var values = new Dictionary<string, string> { { "id", StandInUserId }, { "name", StandInUserName }, { "email", StandInUserEmail } };
			IEnumerable<string> known = fieldList.Split(',').Select(f => f.Trim()).Where(values.ContainsKey).Distinct();
			return new FBResult("{" + string.Join(",", known.Select(f => Quote(f) + ":" + Quote(values[f]))) + "}");
		}
		if (path == "me/photos" && method == HttpMethod.POST)
		{
			Uploads.Add(form);
			return new FBResult("{\"id\":" + Quote((1000000 + Uploads.Count).ToString()) + "}");
		}
		return Failure("Unsupported request: " + method + " " + query);
	}

	static FBResult Failure(string message)
	{
		return new FBResult("{\"error\":{\"message\":" + Quote(message) + "}}", message);
	}

	static void Answer(FacebookDelegate callback, FBResult result)
	{
		if (callback != null)
			Engine.Post(() => callback(result));
	}

	static string Quote(string s)
	{
		var b = new StringBuilder("\"");
		foreach (char c in s ?? "")
		{
			if (c == '"' || c == '\\')
				b.Append('\\').Append(c);
			else if (c < ' ')
				b.Append("\\u").Append(((int)c).ToString("x4"));
			else
				b.Append(c);
		}
		return b.Append('"').ToString();
	}
}

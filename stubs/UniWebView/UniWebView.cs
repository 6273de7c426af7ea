// Stand-in for the UniWebView plugin (global UniWebView, UniWebViewMessage, UniWebViewEdgeInsets,
// UniWebViewHelper, UniWebViewTransitionEdge): a web view component with no page on screen. Load
// prints and records the URL; ReceiveMessage (stand-in side) plays a "scheme://path?k=v&..."
// message from the page to the OnReceivedMessage handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;
}

public static class UniWebViewHelper
{
	public static int screenWidth { get { return Screen.width; } }
}

public struct UniWebViewMessage
{
	public string rawMessage { get; private set; }
	public string path { get; private set; }
	public Dictionary<string, string> args { get; private set; }

	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage;
		string rest = rawMessage;
		int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
		rest = schemeEnd < 0 ? rest : rest.Substring(schemeEnd + 3);
		string[] parts = rest.Split(new[] { '?' }, 2);
		path = Uri.UnescapeDataString(parts[0]);
		args = new Dictionary<string, string>();
		if (parts.Length > 1)
		{
			foreach (string pair in parts[1].Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split(new[] { '=' }, 2);
				args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
			}
		}
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

	/// <summary>Every URL any web view loaded, in order.</summary>
	public static readonly List<string> LoadedUrls = new List<string>();

	public string url;
	public bool backButtonEnable = true;
	public bool transparentBackground;
	public bool shown = true;
	public bool loading;

	UniWebViewEdgeInsets edgeInsets = new UniWebViewEdgeInsets();

	public event ReceivedMessageDelegate OnReceivedMessage;

	public UniWebViewEdgeInsets insets { get { return edgeInsets; } }

	public void Load()
	{
		Debug.Log("UniWebView load " + url);
		LoadedUrls.Add(url);
		loading = true;
	}

	public void SetTransparentBackground(bool transparent)
	{
		transparentBackground = transparent;
	}

	public void Stop()
	{
		loading = false;
	}

	public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
	{
		shown = false;
		if (finishAction != null)
			Engine.Post(finishAction);
	}

	/// <summary>Stand-in side: the page sends this message to the game.</summary>
	public void ReceiveMessage(string rawMessage)
	{
		if (OnReceivedMessage != null)
			OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
	}
}

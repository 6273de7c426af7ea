// Stand-in for Unity's engine (UnityEngine): WWW (real GET for http(s), file reads for file://), WWWForm and Ping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly string urlValue;
		byte[] bytesValue;
		string errorValue;
		bool done;

		// Starts the request at once; it completes on the main thread at the start of a later frame.
		public WWW(string url)
		{
			urlValue = url;
			Engine.Background(async () =>
			{
				byte[] data = null;
				string error = null;
				try
				{
					if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
					{
						using (HttpResponseMessage response = await client.GetAsync(url))
						{
							data = await response.Content.ReadAsByteArrayAsync();
							if (!response.IsSuccessStatusCode)
								error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
					else
					{
						string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
						data = await File.ReadAllBytesAsync(path);
					}
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				Engine.Post(() =>
				{
					bytesValue = data ?? new byte[0];
					errorValue = error;
					done = true;
				});
			});
		}

		public string url => urlValue;
		public bool isDone => done;
		public float progress => done ? 1f : 0f;
		public string error => errorValue;
		public byte[] bytes => done ? bytesValue : new byte[0];
		public string text => done ? Encoding.UTF8.GetString(bytesValue) : "";

		// A new texture sized from the PNG/JPEG header (8x8 when the bytes are no image, as Unity's placeholder).
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(8, 8);
				LoadImageIntoTexture(t);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (done && tex != null)
				tex.LoadImage(bytesValue);
		}

		// Length from a WAV header when there is one, else 0.
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			return AudioClip.FromBytes(Path.GetFileNameWithoutExtension(urlValue), done ? bytesValue : null);
		}

		public void Dispose()
		{
		}

		// Form encoding, as Unity: spaces become '+'.
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

		// Binary data travels base64-encoded in the urlencoded body (there is no multipart form here).
		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			AddField(fieldName, Convert.ToBase64String(contents ?? new byte[0]));
		}

		// The application/x-www-form-urlencoded body: name=value pairs joined by '&'.
		public byte[] data
		{
			get
			{
				var parts = new List<string>();
				foreach (KeyValuePair<string, string> f in fields)
					parts.Add(WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value));
				return Encoding.UTF8.GetBytes(string.Join("&", parts));
			}
		}
	}

	// Sends nothing: done at once, with time -1 (no answer).
	public sealed class Ping
	{
		public Ping(string address) { }

		public bool isDone => true;
		public int time => -1;
	}
}

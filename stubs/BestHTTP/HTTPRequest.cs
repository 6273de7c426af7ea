// Stand-in for BestHTTP's request (BestHTTP.HTTPRequest): a real HTTP request sent through
// System.Net.Http as outside work (Engine.Background). Form fields go x-www-form-urlencoded in a
// POST body or as the query of a GET; Credentials become a Basic Authorization header; a
// CustomCertificateVerifyer, if set, judges an https server's chain. The callback runs on the main
// thread (Engine.Post) with the request's State set; OnProgress, if set, is posted as the body
// arrives. The request is an IEnumerator that runs until the callback has run, so the game can
// StartCoroutine(request).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Authentication;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Tls;

namespace BestHTTP
{
	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

	/// <summary>
	/// Only GET and POST exist in this stub, whereas BestHTTP's HTTPMethods also offers other verbs
	/// such as Head, Put and Delete.
	/// </summary>
	public enum HTTPMethods { Get, Post }

	/// <summary>
	/// Nothing in this stub sets Aborted, whereas BestHTTP sets it when a request is aborted; Run
	/// only ends in Finished, TimedOut, ConnectionTimedOut or Error.
	/// </summary>
	public enum HTTPRequestStates { Initial, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public class HTTPRequest : IEnumerator
	{
		/// <summary>
		/// These two timeouts are fixed for every request in this stub, whereas BestHTTP lets each
		/// request set its ConnectTimeout and Timeout, with 20 and 60 seconds as the defaults.
		/// </summary>
		static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
		static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);

		readonly Uri uri;
		readonly OnRequestFinishedDelegate callback;
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public HTTPMethods MethodType { get; set; }
		public Credentials Credentials { get; set; }
		public ICertificateVerifyer CustomCertificateVerifyer { get; set; }
		/// <summary>
		/// UseAlternateSSL is stored but never read, so it has no effect in this stub; in BestHTTP
		/// it switches the request to the library's own BouncyCastle TLS client.
		/// </summary>
		public bool UseAlternateSSL { get; set; }
		public HTTPRequestStates State { get; private set; }
		public Exception Exception { get; private set; }
		public OnDownloadProgressDelegate OnProgress;

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
		{
			this.uri = uri;
			this.callback = callback;
		}

		public void AddField(string name, string value)
		{
			fields.Add(new KeyValuePair<string, string>(name, value ?? ""));
		}

		public HTTPRequest Send()
		{
			if (State != HTTPRequestStates.Initial)
				return this;
			State = HTTPRequestStates.Processing;
			UnityEngine.Engine.Background(Run);
			return this;
		}

		async Task Run()
		{
			HTTPResponse response = null;
			HTTPRequestStates state;
			Exception error = null;
			using (var timeout = new CancellationTokenSource(RequestTimeout))
			{
				try
				{
					var handler = new SocketsHttpHandler { ConnectTimeout = ConnectTimeout };
					if (CustomCertificateVerifyer != null)
					{
						ICertificateVerifyer verifyer = CustomCertificateVerifyer;
						handler.SslOptions.RemoteCertificateValidationCallback = (sender, cert, chain, errors) => verifyer.IsValid(uri, ChainOf(cert, chain));
					}
					using (var client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan })
					using (var message = BuildMessage())
					using (var answer = await client.SendAsync(message, timeout.Token))
					{
						byte[] data = await ReadBody(answer.Content, timeout.Token);
						response = new HTTPResponse((int)answer.StatusCode, data);
						state = HTTPRequestStates.Finished;
					}
				}
				catch (Exception e) when (timeout.IsCancellationRequested)
				{
					state = HTTPRequestStates.TimedOut;
					error = e;
				}
				catch (Exception e) when (IsTimeout(e))
				{
					state = HTTPRequestStates.ConnectionTimedOut;
					error = e;
				}
				catch (Exception e)
				{
					state = HTTPRequestStates.Error;
					error = e;
				}
			}
			UnityEngine.Engine.Post(() =>
			{
				State = state;
				Exception = error;
				if (callback != null)
					callback(this, response);
			});
		}

		// Reads the body in chunks, posting OnProgress (bytes so far, Content-Length or 0) after each.
		async Task<byte[]> ReadBody(HttpContent content, CancellationToken token)
		{
			int length = (int)(content.Headers.ContentLength ?? 0);
			var body = new System.IO.MemoryStream();
			var chunk = new byte[16384];
			using (var stream = await content.ReadAsStreamAsync(token))
			{
				int read;
				while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
				{
					body.Write(chunk, 0, read);
					int downloaded = (int)body.Length;
					if (OnProgress != null)
						UnityEngine.Engine.Post(() => OnProgress(this, downloaded, length));
				}
			}
			return body.ToArray();
		}

		HttpRequestMessage BuildMessage()
		{
			HttpRequestMessage message;
			if (MethodType == HTTPMethods.Post)
			{
				message = new HttpRequestMessage(HttpMethod.Post, uri);
				message.Content = new FormUrlEncodedContent(fields);
			}
			else
			{
				string target = uri.ToString();
				if (fields.Count > 0)
					target += (uri.Query.Length > 0 ? "&" : "?") + string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
				message = new HttpRequestMessage(HttpMethod.Get, target);
			}
			if (Credentials != null)
			{
				string pair = Credentials.UserName + ":" + Credentials.Password;
				message.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(pair)));
			}
			return message;
		}

		static X509CertificateStructure[] ChainOf(X509Certificate cert, X509Chain chain)
		{
			IEnumerable<byte[]> raw = chain != null && chain.ChainElements.Count > 0
				? chain.ChainElements.Select(e => e.Certificate.RawData)
				: new[] { cert.GetRawCertData() };
			return raw.Select(r => X509CertificateStructure.GetInstance(Asn1Object.FromByteArray(r))).ToArray();
		}

		static bool IsTimeout(Exception e)
		{
			for (; e != null; e = e.InnerException)
				if (e is TimeoutException)
					return true;
			return false;
		}

		object IEnumerator.Current { get { return null; } }

		bool IEnumerator.MoveNext()
		{
			return State == HTTPRequestStates.Initial || State == HTTPRequestStates.Processing;
		}

		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}
	}
}

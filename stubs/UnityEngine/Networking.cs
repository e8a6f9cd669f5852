// Stand-in for UnityEngine.Networking: real HTTP with HttpClient. The setting MIVILOR_SERVER (an address
// such as http://127.0.0.1:8642) points every request's scheme and host at one base address, where the
// VendorServer stand-in answers; without it the vendor hosts do not resolve and the requests fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal MemoryStream msData = new MemoryStream();

		public byte[] data
		{
			get { lock (msData) { return msData.ToArray(); } }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}
	}

	public class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }

		public override bool isDone
		{
			get { return webRequest.isDone; }
		}
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		readonly string sMethod;
		readonly HttpContent content;
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		volatile bool bDone;
		bool bAborted;
		long lTotal = -1;
		long lReceived;

		public string url;
		public int timeout;
		public DownloadHandler downloadHandler = new DownloadHandlerBuffer();
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public long responseCode { get; private set; }

		UnityWebRequest(string sUrl, string sMethodName, HttpContent hcContent)
		{
			url = sUrl;
			sMethod = sMethodName;
			content = hcContent;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET", null);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, "POST", new FormUrlEncodedContent(formData.lFields));
		}

		public bool isDone
		{
			get { return bDone; }
		}

		public ulong downloadedBytes
		{
			get { return (ulong)Interlocked.Read(ref lReceived); }
		}

		public float downloadProgress
		{
			get { return lTotal > 0 ? (float)Interlocked.Read(ref lReceived) / lTotal : 0f; }
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// Runs on a thread-pool task, so isDone, progress and the handler's data change on
			// another thread while callers poll. In Unity, the engine runs the transfer and
			// updates these between frames.
			Task.Run(Run);
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}

		public UnityWebRequestAsyncOperation Send()
		{
			return SendWebRequest();
		}

		public void Abort()
		{
			bAborted = true;
			cts.Cancel();
		}

		public void Dispose()
		{
			// Only cancels a running transfer in this stub; Unity's Dispose also frees the
			// request's native resources.
			cts.Cancel();
		}

		static string Target(string sUrl)
		{
			string sBase = Environment.GetEnvironmentVariable("MIVILOR_SERVER");
			if (string.IsNullOrEmpty(sBase))
			{
				return sUrl;
			}
			return sBase.TrimEnd('/') + new Uri(sUrl).PathAndQuery;
		}

		async Task Run()
		{
			try
			{
				if (timeout > 0)
				{
					cts.CancelAfter(timeout * 1000);
				}
				HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(sMethod), Target(url)) { Content = content };
				using (HttpResponseMessage resp = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cts.Token))
				{
					responseCode = (long)resp.StatusCode;
					lTotal = resp.Content.Headers.ContentLength ?? -1;
					Stream stream = await resp.Content.ReadAsStreamAsync(cts.Token);
					byte[] abBuffer = new byte[16384];
					int iRead;
					while (0 < (iRead = await stream.ReadAsync(abBuffer, 0, abBuffer.Length, cts.Token)))
					{
						lock (downloadHandler.msData)
						{
							downloadHandler.msData.Write(abBuffer, 0, iRead);
						}
						Interlocked.Add(ref lReceived, iRead);
					}
					if (!resp.IsSuccessStatusCode)
					{
						isHttpError = true;
						error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (OperationCanceledException)
			{
				isNetworkError = true;
				error = bAborted ? "Request aborted" : "Request timeout";
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e is HttpRequestException && null != e.InnerException ? e.InnerException.Message : e.Message;
			}
			bDone = true;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> lFields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			lFields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}
}

namespace UnityEngine
{
	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}
	}
}

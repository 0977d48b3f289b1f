// Stand-in for UnityEngine.Networking (UnityWebRequest, DownloadHandler, DownloadHandlerFile) and UnityEngine.WWW:
// real downloads with HttpClient on a worker thread (a file path or file:// URL is read from disk); the operation's
// isDone turns true when the body has arrived.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal virtual void Receive(byte[] body)
		{
			data = body;
		}

		public byte[] data { get; private set; }

		public virtual void Dispose()
		{
		}
	}

	// Writes the body to a file.
	public sealed class DownloadHandlerFile : DownloadHandler
	{
		readonly string _path;

		public DownloadHandlerFile(string path)
		{
			_path = path;
		}

		internal override void Receive(byte[] body)
		{
			string dir = Path.GetDirectoryName(_path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			File.WriteAllBytes(_path, body);
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation()
		{
		}
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient _client = new HttpClient();

		public UnityWebRequest(string url)
		{
			this.url = url;
		}

		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		/// <summary>
		/// This starts false here, so Dispose leaves the handler alone unless the flag is set,
		/// while in Unity the property defaults to true.
		/// </summary>
		public bool disposeDownloadHandlerOnDispose { get; set; }
		public int timeout { get; set; }
		/// <summary>
		/// responseCode is private in this stub, while Unity exposes it publicly.
		/// </summary>
		long responseCode { get; set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var op = new UnityWebRequestAsyncOperation();
			Task.Run(async () =>
			{
				try
				{
					byte[] body = await Fetch();
					// On an HTTP error status the body is dropped, so the handler gets no data,
					// while Unity still hands the server's error body to the download handler.
					if (!isHttpError)
						(downloadHandler ?? (downloadHandler = new DownloadHandler())).Receive(body);
				}
				catch (Exception e)
				{
					isNetworkError = true;
					error = e.Message;
				}
				isDone = true;
				op.isDone = true;
			});
			return op;
		}

		async Task<byte[]> Fetch()
		{
			if (!url.Contains("://") || url.StartsWith("file://"))
			{
				responseCode = 200;
				return File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
			}
			using (var cancel = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource())
			using (HttpResponseMessage response = await _client.GetAsync(url, cancel.Token))
			{
				responseCode = (long)response.StatusCode;
				if (!response.IsSuccessStatusCode)
				{
					isHttpError = true;
					error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
				}
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		public void Dispose()
		{
			if (disposeDownloadHandlerOnDispose)
				downloadHandler?.Dispose();
		}
	}
}

namespace UnityEngine
{
	// The older download class: yields until done; error is null on success.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly Networking.UnityWebRequest _request;

		public WWW(string url)
		{
			this.url = url;
			_request = new Networking.UnityWebRequest(url);
			_request.SendWebRequest();
		}

		public string url { get; }

		public bool isDone
		{
			get { return _request.isDone; }
		}

		public override bool keepWaiting
		{
			get { return !_request.isDone; }
		}

		public string error
		{
			get { return _request.isDone ? _request.error : null; }
		}

		public byte[] bytes
		{
			get { return _request.downloadHandler?.data ?? new byte[0]; }
		}

		public void Dispose()
		{
			_request.Dispose();
		}
	}
}

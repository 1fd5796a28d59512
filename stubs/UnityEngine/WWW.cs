// Stand-in for the Unity engine (UnityEngine): a small working replacement so the project's scripts run outside Unity.
// WWW: fetches a file:// or http(s):// address on a worker thread; a coroutine yielding it waits until it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		volatile bool done;
		byte[] data = new byte[0];
		string failure;
		Texture2D made;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			Task.Run(fetch);
		}

		async Task fetch()
		{
			try {
				Uri uri;
				if(string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) {
					failure = "Invalid URL: " + url;
				} else if(uri.IsFile) {
					if(File.Exists(uri.LocalPath)) {
						data = await File.ReadAllBytesAsync(uri.LocalPath);
					} else {
						failure = "Couldn't open file " + uri.LocalPath;
					}
				} else if(uri.Scheme == "http" || uri.Scheme == "https") {
					using(HttpResponseMessage response = await client.GetAsync(uri)) {
						if(response.IsSuccessStatusCode) {
							data = await response.Content.ReadAsByteArrayAsync();
						} else {
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				} else {
					failure = "Unsupported protocol: " + uri.Scheme;
				}
			} catch(Exception e) {
				failure = e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }

		/// <summary>Null on success, else what went wrong.</summary>
		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done ? data : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>A Texture2D of the fetched image.</summary>
		public Texture2D texture
		{
			get
			{
				if(!done) {
					return Texture2D.from_bytes(null, url);
				}
				if(made == null) {
					made = Texture2D.from_bytes(data, url);
				}
				return made;
			}
		}

		public void Dispose() { }
	}
}

// Stand-in for the Unity engine: WWW, WWWForm and AssetBundle. Every http(s) request goes through the
// HTTP proxy named by the setting WWW_PROXY (default http://127.0.0.1:18080, the server stand-in);
// cookies are kept for the run; file:// and plain paths are read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<Tuple<string, byte[], string>> files = new List<Tuple<string, byte[], string>>();

		public void AddBinaryData(string fieldName, byte[] contents) { files.Add(Tuple.Create(fieldName, contents, fieldName + ".dat")); }

		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(new KeyValuePair<string, string>[0]);
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (Tuple<string, byte[], string> f in files) m.Add(new ByteArrayContent(f.Item2), f.Item1, f.Item3);
			return m;
		}
	}

	public sealed class WWW : IDisposable
	{
		static HttpClient client;
		/// <summary>Cookies for the run, sent with every request through the proxy.</summary>
		static readonly Dictionary<string, string> cookies = new Dictionary<string, string>();

		readonly Task task;
		byte[] data;
		string err;
		AssetBundle bundle;
		Texture2D tex;

		public string url { get; private set; }

		static HttpClient Client
		{
			get
			{
				if (client != null) return client;
				string proxy = Environment.GetEnvironmentVariable("WWW_PROXY");
				if (string.IsNullOrEmpty(proxy)) proxy = "http://127.0.0.1:18080";
				HttpClientHandler h = new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true, UseCookies = false };
				client = new HttpClient(h) { Timeout = TimeSpan.FromSeconds(30) };
				return client;
			}
		}

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Task.Run(() => Fetch(form == null ? null : form.Content()));
		}

		async Task Fetch(HttpContent content)
		{
			try
			{
				if (!url.StartsWith("http://") && !url.StartsWith("https://"))
				{
					string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
					if (File.Exists(path)) data = File.ReadAllBytes(path);
					else { err = "Couldn't open file " + path; data = new byte[0]; }
					return;
				}
				HttpRequestMessage req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content };
				lock (cookies)
					if (cookies.Count > 0) req.Headers.Add("Cookie", string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value)));
				using (HttpResponseMessage resp = await Client.SendAsync(req))
				{
					IEnumerable<string> set;
					if (resp.Headers.TryGetValues("Set-Cookie", out set))
						lock (cookies)
							foreach (string c in set)
							{
								string pair = c.Split(';')[0];
								int eq = pair.IndexOf('=');
								if (eq > 0) cookies[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
							}
					data = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				Exception inner = e.InnerException ?? e;
				err = inner.Message;
				data = new byte[0];
			}
		}

		void Wait() { task.Wait(); }

		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Progress is a fixed 0.5 until the request completes in this stub, unlike Unity, where it
		/// reports how much has been downloaded so far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0.5f; } }
		public string error { get { Wait(); return err; } }
		public byte[] bytes { get { Wait(); return data; } }

		public string text
		{
			get
			{
				Wait();
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public Texture2D texture
		{
			get
			{
				Wait();
				if (tex == null)
				{
					tex = new Texture2D(2, 2);
					if (!tex.LoadImage(data)) tex = Texture2D.ErrorTexture();
				}
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D t)
		{
			Wait();
			if (!t.LoadImage(data)) t.CopyFrom(Texture2D.ErrorTexture());
		}

		public AssetBundle assetBundle
		{
			get
			{
				Wait();
				if (bundle == null && err == null) bundle = new AssetBundle(Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url));
				return bundle;
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }

		/// <summary>
		/// Dispose does nothing in this stub, unlike Unity, which releases the request.
		/// </summary>
		public void Dispose() { }
	}

	/// <summary>The art of a bundle is not here: its main asset is a blank placeholder object named after the file.</summary>
	public sealed class AssetBundle : Object
	{
		GameObject main;

		internal AssetBundle(string fileName) { name = fileName; }

		/// <summary>Set by the player: adds to a bundle's placeholder the components and children the scripts use.</summary>
		public static Action<string, GameObject> PlaceholderContents;

		public Object mainAsset
		{
			get
			{
				if (main == null)
				{
					main = new GameObject(name);
					main.asset = true;
					main.keepOnLoad = true;
					if (PlaceholderContents != null) PlaceholderContents(name, main);
				}
				return main;
			}
		}

		/// <summary>
		/// The name and type are ignored, and the request is done at once with the placeholder main
		/// asset, unlike Unity, which loads the named asset asynchronously.
		/// </summary>
		public AssetBundleRequest LoadAsync(string n, Type type) { return new AssetBundleRequest { asset = mainAsset }; }
		/// <summary>
		/// The flag is ignored and only this bundle is marked destroyed, unlike Unity, where true
		/// also destroys the objects loaded from the bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public AssetBundleRequest() { isDone = true; }
	}
}

// Stand-in for the Unity engine's WWW, WWWForm and AssetBundle: real HTTP requests. The setting
// GAME_SERVER (for example http://127.0.0.1:8124) replaces the scheme and host of every request URL.
// An asset bundle is a blank placeholder: its assets are blank sprites and clips named as asked.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] body = new byte[0];
		AssetBundle bundle;
		public string url;
		public string error;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string target = url;
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (!string.IsNullOrEmpty(server)) {
				Uri uri = new Uri(url);
				target = server.TrimEnd('/') + uri.PathAndQuery;
			}
			Send(target, form);
		}

		async void Send(string target, WWWForm form)
		{
			try {
				HttpResponseMessage response = form == null
					? await client.GetAsync(target)
					: await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
				body = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
			done = true;
		}

		/// <summary>
		/// The version is ignored and nothing is cached, so each call makes a new request, unlike
		/// Unity, which keeps the download in its cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public bool isDone
		{
			get { return done; }
		}

		/// <summary>
		/// Only 0 or 1 in this stub, while Unity reports the fraction downloaded so far.
		/// </summary>
		public float progress
		{
			get { return done ? 1f : 0f; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(body); }
		}

		public byte[] bytes
		{
			get { return body; }
		}

		public Texture2D texture
		{
			get { return new Texture2D { name = AssetBundle.FileName(url) }; }
		}

		public AssetBundle assetBundle
		{
			get {
				if (bundle == null && done && error == null) {
					bundle = new AssetBundle { name = AssetBundle.FileName(url) };
				}
				return bundle;
			}
		}

		public void Dispose()
		{
		}
	}

	public class AssetBundle : Object
	{
		internal static string FileName(string url)
		{
			string file = new Uri(url).AbsolutePath;
			file = file.Substring(file.LastIndexOf('/') + 1);
			return file.IndexOf('.') < 0 ? file : file.Substring(0, file.IndexOf('.'));
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			Object asset = typeof(T) == typeof(AudioClip) ? new AudioClip { name = name } : new Sprite { name = name };
			return (T)asset;
		}

		public Object[] LoadAllAssets()
		{
			return new Object[] { new Sprite { name = name } };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public static class Caching
	{
		public static bool ready
		{
			get { return true; }
		}
	}
}

// Stand-in for Unity's UnityEngine.WWW, WWWForm, Caching and AssetBundle: real blocking HTTP requests (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		readonly string address;
		byte[] data = new byte[0];
		string failure;

		// The request is made at once, so isDone is true as soon as the object exists.
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			address = url;
			try
			{
				var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
				if (form != null) request.Content = new ByteArrayContent(form.data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
				// Send blocks until the response is read or the 60-second timeout ends, unlike
				// Unity, whose WWW constructor returns at once and downloads in the background.
				using (HttpResponseMessage response = client.Send(request))
				{
					using (var ms = new MemoryStream()) { response.Content.ReadAsStream().CopyTo(ms); data = ms.ToArray(); }
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		// WWW_REDIRECT=http://127.0.0.1:PORT replaces scheme, host and port, keeping path and query.
		static string Redirect(string url)
		{
			string to = Environment.GetEnvironmentVariable("WWW_REDIRECT");
			if (string.IsNullOrEmpty(to)) return url;
			Uri target = new Uri(to);
			return new UriBuilder(new Uri(url)) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri.AbsoluteUri;
		}

		public bool isDone { get { return true; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
		public string error { get { return failure; } }
		public string url { get { return address; } }

		// The bundle's main asset is blank art: a Texture2D named after the bundle's file.
		public AssetBundle assetBundle
		{
			get
			{
				string file = new Uri(address).AbsolutePath;
				return new AssetBundle { mainAsset = Placeholders.Asset(typeof(Texture2D), file.Substring(file.LastIndexOf('/') + 1)) };
			}
		}

		public void Dispose() { }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		/// <summary>
		/// version and crc are ignored and nothing is cached, unlike Unity, which keeps the bundle
		/// and reuses it for the same version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) { fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value)); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool MarkAsUsed(string url, int version) { return true; }
		public static bool CleanCache() { return true; }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get; internal set; }
		public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects && mainAsset != null) mainAsset.destroyed = true; }
	}
}

// Stand-in for Unity's UnityEngine.Resources and the asset types TextAsset, Texture, Texture2D, Material, AudioClip (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A file under the output's Resources/ gives a TextAsset; anything else a blank placeholder
		// asset of the asked type named after the last segment, the same object for the same path.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			Object o;
			if (!cache.TryGetValue(path, out o) || Object.IsNull(o))
			{
				string last = path.Substring(path.LastIndexOf('/') + 1);
				string file = FindFile(path, last);
				// A path with no file can still give a placeholder here, unlike Unity, where Load
				// returns null when nothing exists at the path.
				o = file != null ? new TextAsset(file) : Placeholders.Asset(type, last);
				if (o == null) return null;
				o.name = last;
				cache[path] = o;
			}
			if (type.IsInstanceOfType(o)) return o;
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null && type == typeof(GameObject)) return go;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		static string FindFile(string path, string last)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, last + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == last && !f.EndsWith(".meta")) return f;
			return null;
		}

		/// <summary>
		/// Nothing is unloaded and cache keeps every entry, unlike Unity, which frees assets that
		/// are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		TextAsset() { data = new byte[0]; }
		internal TextAsset(string file) { data = File.ReadAllBytes(file); }
		public byte[] bytes { get { return data; } }
		public string text { get { return new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8, true).ReadToEnd(); } }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Material() { }
		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			textures = new Dictionary<string, Texture>(source.textures);
		}
		internal override void OnCloned() { textures = new Dictionary<string, Texture>(textures); }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public int renderQueue { get; set; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
	}

	public class AudioClip : Object
	{
		AudioClip() { }
	}
}

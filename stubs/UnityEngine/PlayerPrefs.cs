// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in memory, saved on every change to the JSON file named by PLAYERPREFS_FILE (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		static PlayerPrefs() { Load(); }

		static string File { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); } }

		internal static void Load()
		{
			prefs.Clear();
			if (string.IsNullOrEmpty(File) || !System.IO.File.Exists(File)) return;
			using (JsonDocument doc = JsonDocument.Parse(System.IO.File.ReadAllText(File)))
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					int i;
					if (p.Value.ValueKind == JsonValueKind.String) prefs[p.Name] = p.Value.GetString();
					else if (p.Value.TryGetInt32(out i)) prefs[p.Name] = i;
					else prefs[p.Name] = p.Value.GetSingle();
				}
		}

		static void Save()
		{
			// With PLAYERPREFS_FILE unset nothing is written, and the values last only as long as
			// the process, unlike Unity, which keeps them in the platform's storage.
			if (!string.IsNullOrEmpty(File)) System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
		}

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (prefs.Remove(key)) Save(); }
		public static string GetString(string key) { object v; return prefs.TryGetValue(key, out v) && v is string s ? s : ""; }
		public static void SetString(string key, string value) { prefs[key] = value; Save(); }
		public static int GetInt(string key) { object v; return prefs.TryGetValue(key, out v) && v is int i ? i : 0; }
		public static void SetInt(string key, int value) { prefs[key] = value; Save(); }
	}
}

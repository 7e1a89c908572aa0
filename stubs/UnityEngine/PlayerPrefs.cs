// Stand-in for Unity's PlayerPrefs: kept in playerprefs.json under persistentDataPath, written by Save: not Unity.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// key -> [type ("i" or "s"), value]
		static Dictionary<string, string[]> _prefs = new Dictionary<string, string[]>();
		internal static bool _loaded;
		static readonly object _lock = new object();
		static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "playerprefs.json");

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				if (!_loaded)
				{
					_prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
					_loaded = true;
				}
				return _prefs;
			}
		}

		static void Set(string key, string type, string value) { lock (_lock) Prefs[key] = new[] { type, value }; }
		static string Get(string key, string type) { lock (_lock) return Prefs.TryGetValue(key, out var v) && v[0] == type ? v[1] : null; }

		public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "s", value ?? "");
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
		public static bool HasKey(string key) { lock (_lock) return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (_lock) Prefs.Remove(key); }
		/// <summary>
		/// Save rewrites the whole file as JSON; Unity stores prefs in a platform store and also
		/// writes them on quit, which this stub never does unless Save is called.
		/// </summary>
		public static void Save() { lock (_lock) File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
	}
}

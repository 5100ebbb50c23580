// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly object gate = new object();
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static Store store;
		static string storeFile;

		/// <summary>
		/// Unity keeps PlayerPrefs in a per-platform store (the registry on Windows, a plist on
		/// macOS), not in a file under persistentDataPath.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Loaded lazily, and again whenever GAME_DATA_DIR points somewhere else.
		static Store Current
		{
			get
			{
				string file = FilePath;
				if (store == null || file != storeFile)
				{
					storeFile = file;
					store = new Store();
					try { if (File.Exists(file)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) ?? store; }
					catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + file + " (" + e.Message + "), starting empty."); }
				}
				return store;
			}
		}

		/// <summary>
		/// Unity keeps changes in memory until PlayerPrefs.Save or quit. Here every set or delete
		/// rewrites the whole file at once.
		/// </summary>
		static void Write() { File.WriteAllText(storeFile, JsonSerializer.Serialize(store, options)); }

		static void Remove(Store s, string key) { s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); }

		public static void SetInt(string key, int value) { lock (gate) { Store s = Current; Remove(s, key); s.ints[key] = value; Write(); } }
		public static void SetFloat(string key, float value) { lock (gate) { Store s = Current; Remove(s, key); s.floats[key] = value; Write(); } }
		public static void SetString(string key, string value) { lock (gate) { Store s = Current; Remove(s, key); s.strings[key] = value ?? ""; Write(); } }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { lock (gate) { return Current.ints.TryGetValue(key, out int v) ? v : defaultValue; } }
		public static float GetFloat(string key, float defaultValue) { lock (gate) { return Current.floats.TryGetValue(key, out float v) ? v : defaultValue; } }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { lock (gate) { return Current.strings.TryGetValue(key, out string v) ? v : defaultValue; } }

		public static bool HasKey(string key) { lock (gate) { Store s = Current; return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); } }
		public static void DeleteKey(string key) { lock (gate) { Remove(Current, key); Write(); } }
		public static void DeleteAll() { lock (gate) { store = new Store(); storeFile = FilePath; Write(); } }

		// For EngineLoop.Reset: the next call reads the file again.
		internal static void Forget() { lock (gate) { store = null; } }
	}
}

// Stand-in for the Unity engine (not the engine itself): preferences, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// The file's contents: a value keeps the type it was set with, as in Unity
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string storePath;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Read again whenever the persistent folder changes
		static Store Data
		{
			get
			{
				string path = FilePath;
				if (store == null || storePath != path)
				{
					storePath = path;
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return store;
			}
		}

		// Written at every change
		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(storePath));
			File.WriteAllText(storePath, JsonSerializer.Serialize(store));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.ints[key] = value;
			Save();
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Data.floats[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.strings[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			Store s = Data;
			return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Store s = Data;
			s.ints.Clear();
			s.floats.Clear();
			s.strings.Clear();
			Save();
		}

		static void Remove(string key)
		{
			Store s = Data;
			s.ints.Remove(key);
			s.floats.Remove(key);
			s.strings.Remove(key);
		}

		// Forget what was read, so the file is read again
		internal static void Reset()
		{
			store = null;
			storePath = null;
		}
	}
}

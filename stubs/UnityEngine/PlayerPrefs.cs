// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, kept in DataPath/PlayerPrefs.json (loaded lazily, written by Save).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's PlayerPrefs, this class has no DeleteAll.
	/// </summary>
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			WriteIndented = true,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
		};

		static string FilePath => Path.Combine(Engine.DataPath, "PlayerPrefs.json");

		static Store Data
		{
			get
			{
				if (store == null)
				{
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : null;
					store = store ?? new Store();
				}
				return store;
			}
		}

		// Forgets unsaved values; the file is read again on the next access.
		internal static void Reload() => store = null;

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
		}

		public static void SetInt(string key, int value)
		{
			DeleteKey(key);
			Data.ints[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			DeleteKey(key);
			Data.floats[key] = value;
		}

		public static void SetString(string key, string value)
		{
			DeleteKey(key);
			Data.strings[key] = value;
		}

		public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static int GetInt(string key) => GetInt(key, 0);
		public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");

		public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}
	}
}

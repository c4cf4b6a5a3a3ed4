// Stand-in for UnityEngine's PlayerPrefs: saved ints and strings, kept as a JSON object in the file
// named by the PLAYERPREFS_PATH environment variable ("playerprefs.json" in the working directory
// when unset), read again when the variable names another file. Every change is written at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static string loadedPath;
		private static Dictionary<string, object> values;

		private static string FilePath
		{
			get
			{
				string fromEnvironment = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return string.IsNullOrEmpty(fromEnvironment) ? "playerprefs.json" : fromEnvironment;
			}
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedPath == FilePath) return values;
				loadedPath = FilePath;
				values = new Dictionary<string, object>();
				if (File.Exists(loadedPath))
					foreach (var entry in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedPath)))
						if (entry.Value.ValueKind == JsonValueKind.String) values[entry.Key] = entry.Value.GetString();
						else if (entry.Value.TryGetInt32(out int number)) values[entry.Key] = number;
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}

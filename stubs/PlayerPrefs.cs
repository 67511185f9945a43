// Stand-in for Unity's PlayerPrefs: one file of keys, written on each change so that saves outlast the program,
// and PlayerPrefsX, the community script the game calls, written here from its callers over PlayerPrefs:
// each array or bool lies under the very key it is given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Catapult", "prefs.json");
		static Dictionary<string, string> values;

		// The host may point the prefs at another file.
		public static string path
		{
			get { return file; }
			set { file = value; values = null; }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if(values == null)
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				return values;
			}
		}

		static string Get(string key, string kind) { return Values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(kind.Length) : null; }

		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, JsonSerializer.Serialize(Values));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		/// <summary>
		/// Deleting a key that is not there leaves the file untouched; Unity keeps any deletion in
		/// memory until Save or quit.
		/// </summary>
		public static void DeleteKey(string key)
		{
			if(Values.Remove(key))
				Save();
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "f:");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, "i:");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }

		public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }

		public static void SetString(string key, string value) { Set(key, "s:" + value); }
	}
}

public static class PlayerPrefsX
{
	public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
	{
		string saved = UnityEngine.PlayerPrefs.GetString(key, null);
		return saved == null ? Filled(defaultValue, defaultSize) : JsonSerializer.Deserialize<float[]>(saved);
	}

	public static void SetFloatArray(string key, float[] floatArray) { UnityEngine.PlayerPrefs.SetString(key, JsonSerializer.Serialize(floatArray)); }

	public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
	{
		string saved = UnityEngine.PlayerPrefs.GetString(key, null);
		return saved == null ? Filled(defaultValue, defaultSize) : JsonSerializer.Deserialize<string[]>(saved);
	}

	public static void SetStringArray(string key, string[] stringArray) { UnityEngine.PlayerPrefs.SetString(key, JsonSerializer.Serialize(stringArray)); }

	public static bool GetBool(string name, bool defaultValue) { return UnityEngine.PlayerPrefs.HasKey(name) ? UnityEngine.PlayerPrefs.GetInt(name, 0) == 1 : defaultValue; }

	public static void SetBool(string name, bool value) { UnityEngine.PlayerPrefs.SetInt(name, value ? 1 : 0); }

	static T[] Filled<T>(T value, int size)
	{
		T[] array = new T[size];
		Array.Fill(array, value);
		return array;
	}
}

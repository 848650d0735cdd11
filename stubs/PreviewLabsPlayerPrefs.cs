// Replacement for the outside script PreviewLabs.PlayerPrefs: a key-value store in its own file in Application.persistentDataPath, written by Flush.
using System.Collections.Generic;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static readonly PrefsFile _file = new PrefsFile("PreviewLabsPlayerPrefs.txt");

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return _file.Data.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static bool HasKey(string key) { return _file.Data.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return _file.Data.TryGetValue(key, out v) && v is int ? (int)v : Get(key, defaultValue);
		}
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool GetBool(string key, bool defaultValue = false) { return Get(key, defaultValue); }

		public static void SetInt(string key, int value) { _file.Data[key] = value; }
		public static void SetFloat(string key, float value) { _file.Data[key] = value; }
		public static void SetString(string key, string value) { _file.Data[key] = value ?? ""; }
		public static void SetBool(string key, bool value) { _file.Data[key] = value; }

		public static void DeleteKey(string key) { _file.Data.Remove(key); }
		public static void ClearWithPrefix(string prefix)
		{
			var data = _file.Data;
			foreach (string key in new List<string>(data.Keys))
				if (key.StartsWith(prefix, System.StringComparison.Ordinal)) data.Remove(key);
		}

		// The file is written at once either way.
		public static void Flush(bool inBackground = false) { _file.Save(); }

		public static void Reset() { _file.Drop(); }
	}
}

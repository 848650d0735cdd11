// Stand-in for part of UnityEngine (Unity is not available here): Resources, TextAsset, PlayerPrefs, SystemInfo and AssetBundle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text ?? ""; }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// Only text exists here: <ResourcesFolder>/path.xml or path.txt; anything else is not found.
		public static Object Load(string path, Type type)
		{
			if (type != null && !type.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string ext in new[] { ".xml", ".txt" })
			{
				string file = Path.Combine(Engine.ResourcesFolder, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values are kept in a text file under Application.persistentDataPath and cached until
		/// that path changes; Unity keeps them in a store of its own on each platform.
		/// </summary>
		static readonly PrefsFile _file = new PrefsFile("PlayerPrefs.txt");

		public static bool HasKey(string key) { return _file.Data.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return _file.Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return _file.Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		/// <summary>
		/// Each set rewrites the whole file at once here, whereas Unity holds changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { _file.Data[key] = value; _file.Save(); }
		public static void SetString(string key, string value) { _file.Data[key] = value ?? ""; _file.Save(); }
		public static void DeleteKey(string key) { if (_file.Data.Remove(key)) _file.Save(); }
		/// <summary>
		/// Empty here because every change is already on disk; in Unity this call writes pending
		/// changes out.
		/// </summary>
		public static void Save() { }
		/// <summary>
		/// Not a Unity member: it forgets only the cached map, so the file stays and is read again
		/// on the next access.
		/// </summary>
		public static void Reset() { _file.Drop(); }
	}

	// A typed key-value map kept in a text file in Application.persistentDataPath, one "type<TAB>key<TAB>value" a line.
	internal sealed class PrefsFile
	{
		readonly string _fileName;
		Dictionary<string, object> _data;
		string _loadedFrom;

		public PrefsFile(string fileName) { _fileName = fileName; }

		string FilePath { get { return Path.Combine(Application.persistentDataPath ?? "", _fileName); } }

		public Dictionary<string, object> Data
		{
			get
			{
				string path = FilePath;
				if (_data == null || path != _loadedFrom) { _data = Load(path); _loadedFrom = path; }
				return _data;
			}
		}

		public void Drop() { _data = null; _loadedFrom = null; }

		public void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Data)
			{
				object v = kv.Value;
				char t = v is int ? 'i' : v is float ? 'f' : v is bool ? 'b' : 's';
				string s = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : v is bool ? ((bool)v ? "1" : "0") : Convert.ToString(v, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(s)).Append('\n');
			}
			string path = _loadedFrom, dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(path + ".tmp", sb.ToString());
			File.Move(path + ".tmp", path, true);
		}

		static Dictionary<string, object> Load(string path)
		{
			var data = new Dictionary<string, object>();
			if (!File.Exists(path)) return data;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3 || p[0].Length != 1) continue;
				string key = Unescape(p[1]), s = Unescape(p[2]);
				int i; float f;
				switch (p[0][0])
				{
					case 'i': if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) data[key] = i; break;
					case 'f': if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) data[key] = f; break;
					case 'b': data[key] = s == "1"; break;
					case 's': data[key] = s; break;
				}
			}
			return data;
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t"); }

		static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length) { sb.Append(c); continue; }
				c = s[++i];
				sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
			}
			return sb.ToString();
		}
	}

	public static class SystemInfo
	{
		static string _id, _cpu;

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (_id == null)
				{
					string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
					if (seed.Length == 0) seed = Environment.MachineName;
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
					_id = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return _id;
			}
		}

		public static string processorType
		{
			get
			{
				if (_cpu == null)
				{
					if (File.Exists("/proc/cpuinfo"))
						foreach (string line in File.ReadLines("/proc/cpuinfo"))
							if (line.StartsWith("model name")) { _cpu = line.Substring(line.IndexOf(':') + 1).Trim(); break; }
					if (string.IsNullOrEmpty(_cpu)) _cpu = RuntimeInformation.ProcessArchitecture.ToString();
				}
				return _cpu;
			}
		}

		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public AssetBundle(IDictionary<string, Object> assets)
		{
			if (assets != null) foreach (var kv in assets) _assets[kv.Key] = kv.Value;
		}

		public bool Contains(string name) { return name != null && _assets.ContainsKey(name); }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type)
		{
			Object o;
			return name != null && _assets.TryGetValue(name, out o) && (type == null || type.IsInstanceOfType(o)) ? o : null;
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var o in _assets.Values) Destroy(o);
			_assets.Clear();
		}
	}
}

// Stand-in for Unity's engine: PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static string FilePath
		{
			get
			{
				string dir = Application.persistentDataPath;
				return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, FileName);
			}
		}

		/// <summary>Loaded lazily, again whenever persistentDataPath changed.</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || path != s_LoadedFrom) Load(path);
				return s_Values;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		/// <summary>
		/// Each set writes the whole file straight away here, while Unity keeps the value in memory
		/// and writes it to disk only on Save or when the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

		public static void Save()
		{
			string path = FilePath;
			Dictionary<string, object> values = Values;
			if (path == null) return;
			var sb = new StringBuilder();
			foreach (var kv in values)
				sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t')
					.Append(Escape(kv.Value is int ? ((int)kv.Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : (string)kv.Value))
					.Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
		}

		static void Load(string path)
		{
			s_Values = new Dictionary<string, object>();
			s_LoadedFrom = path;
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n'))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				int i;
				if (parts[0] == "i" && int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out i))
					s_Values[key] = i;
				else if (parts[0] == "s")
					s_Values[key] = value;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>Host.Clear: forget the cache; the next access reads the file again.</summary>
		internal static void Reset() { s_Values = null; s_LoadedFrom = null; }
	}
}

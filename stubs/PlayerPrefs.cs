// Stands in for Unity's PlayerPrefs: kept in memory, read from playerprefs.txt in the working folder on
// first use and written there on Save, one key a line: key, kind (int, float, string) and value, tab-separated.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, object> loaded;

		static Dictionary<string, object> Values
		{
			get
			{
				if (loaded == null)
				{
					loaded = new Dictionary<string, object>();
					if (File.Exists(FileName))
					{
						foreach (string line in File.ReadAllLines(FileName))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 3)
							{
								string key = Unescape(parts[0]);
								switch (parts[1])
								{
									case "int":
										loaded[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
										break;
									case "float":
										loaded[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
										break;
									default:
										loaded[key] = Unescape(parts[2]);
										break;
								}
							}
						}
					}
				}
				return loaded;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
					: pair.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : Escape((string)pair.Value);
				lines.Add(Escape(pair.Key) + "\t" + kind + "\t" + value);
			}
			// Unity also writes preferences to disk when the application quits, but here nothing
			// reaches the file unless Save is called.
			File.WriteAllLines(FileName, lines);
		}

		// Backslash, tab and line breaks are written as \\, \t, \n and \r.
		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					b.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
				}
				else
				{
					b.Append(s[i]);
				}
			}
			return b.ToString();
		}
	}
}

// Working replacement of the PreviewLabs PlayerPrefs asset: the calls the scripts make (Get/Set Int, String
// and Bool, with and without a default, and Flush), kept in memory and written by Flush to one text file,
// PlayerPrefs.txt in Application.persistentDataPath. The file is read on first use, and again whenever that
// folder changes. GetString of a missing key is null.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();
        private static string s_loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (path != s_loadedFrom)
                {
                    s_loadedFrom = path;
                    s_values.Clear();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                s_values[line.Substring(0, tab)] = Unescape(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return s_values;
            }
        }

        public static void Flush()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                text.Append(pair.Key).Append('\t').Append(pair.Value.Replace("\\", "\\\\").Replace("\n", "\\n")).Append('\n');
            }
            File.WriteAllText(FilePath, text.ToString());
        }

        private static string Unescape(string value)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    text.Append(value[i] == 'n' ? '\n' : value[i]);
                }
                else
                {
                    text.Append(value[i]);
                }
            }
            return text.ToString();
        }

        public static string GetString(string key, string defaultValue = null)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            string value = GetString(key);
            return value == null ? defaultValue : value == "True";
        }

        public static void SetBool(string key, bool value)
        {
            SetString(key, value ? "True" : "False");
        }
    }
}

// Replacement for the PreviewLabs PlayerPrefs plug-in, which can't be had here: the values are kept
// in PlayerPrefs.txt in the engine's persistent data path, one key=value a line, read at first use
// and written by Flush.
using System.Collections.Generic;
using System.IO;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> m_values;
		private static string m_file;

		/// <summary>
		/// Read again when the persistent data path has changed since the last read.
		/// </summary>
		private static Dictionary<string, string> Values(){
			string file = Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt");
			if(file != m_file){
				m_file = file;
				m_values = new Dictionary<string, string>();
				if(File.Exists(file)){
					foreach(string line in File.ReadAllLines(file)){
						int separator = line.IndexOf('=');
						if(separator > 0){
							m_values[line.Substring(0, separator)] = line.Substring(separator + 1);
						}
					}
				}
			}
			return m_values;
		}

		public static int GetInt(string key, int defaultValue){
			string value;
			return Values().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
		}

		public static void SetInt(string key, int value){
			Values()[key] = value.ToString();
		}

		public static bool GetBool(string key, bool defaultValue){
			string value;
			return Values().TryGetValue(key, out value) ? bool.Parse(value) : defaultValue;
		}

		public static void SetBool(string key, bool value){
			Values()[key] = value.ToString();
		}

		public static void Flush(){
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, string> pair in Values()){
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(m_file, lines);
		}
	}
}

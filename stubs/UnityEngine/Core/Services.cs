// Engine stand-in: Time, Application, scenes, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; } = Engine.FrameTime;
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += step;
			frameCount++;
		}
		internal static void ResetClock() { time = 0; realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; deltaTime = Engine.FrameTime; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Report(string condition, string stack, LogType type) { logMessageReceived?.Invoke(condition, stack, type); }

		static string dataFolder;
		/// <summary>The folder named by GAME_DATA_PATH, else a folder in the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null)
				{
					dataFolder = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (string.IsNullOrEmpty(dataFolder)) dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".melnoro");
					Directory.CreateDirectory(dataFolder);
				}
				return dataFolder;
			}
		}
		internal static void ResetDataPath() { dataFolder = null; }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool isLoadingLevel { get; internal set; }
		[Obsolete] public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
		[Obsolete] public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Debug
	{
		/// <summary>Every line logged since the start, for the start program's "log" command.</summary>
		public static readonly List<string> Lines = new List<string>();
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
			string line = (type == LogType.Log ? "" : type + ": ") + text;
			Lines.Add(line);
			Console.Error.WriteLine(line);
			Application.Report(text, "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	/// <summary>Preferences in memory, written to a file in persistentDataPath on Save and at quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { char n = s[++i]; sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) { Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = "s" + value; }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out string v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
		}
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue; }
		public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value))); }
		/// <summary>Forgets the values in memory, so the next read comes from the file (a new start).</summary>
		internal static void Reload() { values = null; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;
		public string name { get { return sceneName; } }
	}

	public static class SceneManager
	{
		static Scene active = new Scene { sceneName = "" };
		static readonly List<string> names = new List<string>();
		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { RequestLoad(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { RequestLoad(sceneBuildIndex >= 0 && sceneBuildIndex < names.Count ? names[sceneBuildIndex] : "Scene" + sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { RequestLoad(sceneName); return new AsyncOperation(); }
		internal static void RequestLoad(string name) { Engine.RequestSceneLoad(name); }
		internal static void SetActive(string name)
		{
			if (!names.Contains(name)) names.Add(name);
			active = new Scene { sceneName = name };
		}
	}
}

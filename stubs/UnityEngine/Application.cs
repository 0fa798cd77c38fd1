// Part of the stand-in for Unity's engine library (UnityEngine.dll): Application, Time, Screen,
// PlayerPrefs, Debug and Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		WindowsWebPlayer,
		WindowsEditor
	}

	public static class Application
	{
		private static string dataFolder;

		/// <summary>The repository's Data folder, or the folder the setting UNITY_DATA_PATH names.</summary>
		public static string dataPath
		{
			get
			{
				if (dataFolder == null)
				{
					string setting = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
					dataFolder = string.IsNullOrEmpty(setting) ? FindDataFolder() : Path.GetFullPath(setting);
				}
				return dataFolder;
			}
		}

		/// <summary>The desktop player this stands in for.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(int index)
		{
			Engine.RequestLevel(index);
		}

		public static void LoadLevel(string name)
		{
			int index = Array.IndexOf(Engine.BuildOrder, name);
			if (index < 0) throw new ArgumentException("No scene named " + name);
			Engine.RequestLevel(index);
		}

		/// <summary>A call to the web page holding a web player; a desktop player has none, so it is only logged.</summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Console.Error.WriteLine("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
		}

		/// <summary>Opens an address in the browser: here it is printed and kept in Engine.OpenedUrls.</summary>
		public static void OpenURL(string url)
		{
			Engine.OpenedUrls.Add(url);
			Console.WriteLine("open URL: " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}

		private static string FindDataFolder()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					if (File.Exists(Path.Combine(dir.FullName, "Game.csproj")) && Directory.Exists(Path.Combine(dir.FullName, "Data")))
						return Path.Combine(dir.FullName, "Data");
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Data");
		}
	}

	public static class Time
	{
		/// <summary>The fixed length of a frame.</summary>
		internal const float FrameSeconds = 1f / 60f;
		private static float scale = 1f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = FrameSeconds;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return scale; }
			set
			{
				scale = value;
				deltaTime = FrameSeconds * value;
			}
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }

		public static Resolution currentResolution
		{
			get { return new Resolution { width = 1920, height = 1080 }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	/// <summary>Kept in a file: the setting UNITY_PREFS names it, else player.prefs beside the data folder.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath
		{
			get
			{
				string setting = Environment.GetEnvironmentVariable("UNITY_PREFS");
				return string.IsNullOrEmpty(setting) ? Path.Combine(Application.dataPath, "player.prefs") : setting;
			}
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key)
		{
			return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString());
		}

		public static string GetString(string key)
		{
			return Values.TryGetValue(key, out string v) ? v : "";
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		/// <summary>Forgets the values read, so the next read takes them from the file again.</summary>
		internal static void Reload()
		{
			values = null;
		}

		private static void Set(string key, string value)
		{
			Values[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "\t" + Uri.EscapeDataString(pair.Value ?? ""));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class Debug
	{
		/// <summary>Written to the standard error, the player's log.</summary>
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		internal static void LogException(Exception exception, Object context)
		{
			Console.Error.WriteLine("Exception in " + context + ": " + exception);
		}

		/// <summary>Drawn only in the editor's scene view.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}

	/// <summary>Drawn only in the editor's scene view.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}

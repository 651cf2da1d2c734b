// Stand-in for Unity 3's Time, Application, Screen, QualitySettings, Debug, Gizmos, PlayerPrefs and WWW (file:// only) (headless, written from the game's callers).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.Headless;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; private set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad => time - levelStart;
		internal static float levelStart;

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			deltaTime = time = levelStart = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}

	public static class Application
	{
		public static string dataPath = "Data";
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor => false;

		// Applied at the start of the next frame.
		public static void LoadLevel(string name)
		{
			if (Engine.HasScene(name)) Engine.pendingLevel = name;
			else Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		}

		// Sets Engine.QuitRequested; the live scripts get OnApplicationQuit at the end of the frame.
		public static void Quit()
		{
			Engine.QuitRequested = true;
		}

		/// <summary>
		/// Does nothing here, whereas Unity's web player calls this JavaScript function on the
		/// hosting page.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args) { }
	}

	public struct Resolution
	{
		public int refreshRate;
	}

	public static class Screen
	{
		public static int width = 1024, height = 640;
		public static bool lockCursor;
		public static Resolution currentResolution => new Resolution { refreshRate = 60 };
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		static QualityLevel level = QualityLevel.Good;
		public static QualityLevel currentLevel
		{
			get => level;
			set
			{
				var v = (QualityLevel)Math.Max((int)QualityLevel.Fastest, Math.Min((int)QualityLevel.Fantastic, (int)value));
				if (v == level) return;
				level = v;
				Debug.Log("QualitySettings: level " + v);
			}
		}
		public static void IncreaseLevel() => currentLevel = level + 1;
		public static void DecreaseLevel() => currentLevel = level - 1;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log.WriteLine(message == null ? "Null" : message.ToString());
		public static void LogWarning(object message) => Log("Warning: " + message);
		public static void LogError(object message) => Log("Error: " + message);
		/// <summary>
		/// Empty here, whereas Unity pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public static class Gizmos
	{
		/// <summary>
		/// Draws nothing here, whereas Unity draws the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	// Kept in a dictionary; saved to FilePath (when set) on each change, one "kind<TAB>key<TAB>value" line per key.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string filePath;

		public static string FilePath
		{
			set
			{
				filePath = value;
				values.Clear();
				if (value == null || !File.Exists(value)) return;
				foreach (string line in File.ReadAllLines(value))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[1]), v = Unescape(p[2]);
					values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
						: p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
			}
		}

		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		/// <summary>
		/// Each setter rewrites the whole file at once here, while Unity keeps changes in memory
		/// until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }

		public static void Save()
		{
			if (filePath == null) return;
			var sb = new StringBuilder();
			foreach (var kv in values)
			{
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(filePath, sb.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	// Reads file:// URLs at once; reports done from the next frame on.
	public sealed class WWW
	{
		readonly int frame = Time.frameCount;
		readonly string path;
		Texture2D tex;

		public byte[] bytes { get; }
		public string error { get; }
		public bool isDone => Time.frameCount > frame;
		public float progress => isDone ? 1 : 0;
		public string text => bytes == null ? "" : new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
		public string data => text;
		public AssetBundle assetBundle { get; }

		public WWW(string url)
		{
			if (!url.StartsWith("file://")) { error = "Unsupported URL: " + url; return; }
			path = Uri.UnescapeDataString(url.Substring("file://".Length));
			if (!File.Exists(path)) { error = "Couldn't open file " + path; return; }
			bytes = File.ReadAllBytes(path);
			if (path.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase)) assetBundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
		}

		// Size from the PNG header (IHDR width/height, big-endian at bytes 16 and 20).
		public Texture2D texture
		{
			get
			{
				// Only the width and height are taken from a PNG header and no pixels are loaded,
				// unlike Unity, which decodes the image.
				if (tex != null || bytes == null) return tex;
				int w = 8, h = 8;
				if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
				{
					w = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
					h = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
				}
				return tex = new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(path) };
			}
		}
	}
}

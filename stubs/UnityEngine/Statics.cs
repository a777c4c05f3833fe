// Stand-in for the Unity engine's static services: Screen, PlayerPrefs (kept in a file the host
// names), Application, Input, Debug, Time, Resources, QualitySettings, RenderSettings and the
// script attributes. Values come from the host program, not from a device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 320;
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static int frameCount;
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		/// <summary>Host API: the file that Save writes, or null for none.</summary>
		public static string FilePath;

		/// <summary>Host API: reads the values saved in path, if the file exists.</summary>
		public static void Load(string path)
		{
			FilePath = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else values[key] = v;
			}
		}

		public static void Save()
		{
			if (FilePath == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t')
					.Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	public static class Application
	{
		public static string loadedLevelName = string.Empty;
		/// <summary>The folder that holds the game's Resources; set by the host.</summary>
		public static string dataPath = ".";
		/// <summary>A stand-in can vouch for no build, so this is always false.</summary>
		public static bool genuine { get { return false; } }

		/// <summary>The scene is built at the end of the frame, after all scene objects are destroyed.</summary>
		public static void LoadLevel(string name) { Host.pendingScene = name; }
		public static void Quit() { Host.QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public enum KeyCode { None, Escape, Space, Return, Backspace, Menu, Home, UpArrow, DownArrow, LeftArrow, RightArrow }

	/// <summary>Answers what the host set for the frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool held, wasHeld, down, up;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static float scroll;
		internal static string guiPressed;

		/// <summary>Host API: the mouse for the coming frames.</summary>
		public static void SetMouse(Vector3 position, bool buttonHeld) { mousePosition = position; held = buttonHeld; }
		/// <summary>Host API: a key held during the next frame.</summary>
		public static void PressKey(KeyCode key) { keys.Add(key); }
		/// <summary>Host API: the mouse wheel during the next frame.</summary>
		public static void Scroll(float amount) { scroll = amount; }
		/// <summary>Host API: the immediate-mode GUI button pressed during the next frame.</summary>
		public static void PressGui(string text) { guiPressed = text; }

		internal static void BeginFrame() { down = held && !wasHeld; up = !held && wasHeld; wasHeld = held; }
		internal static void EndFrame() { keys.Clear(); scroll = 0; guiPressed = null; }
		internal static void Clear() { EndFrame(); held = wasHeld = down = up = false; mousePosition = Vector3.zero; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? scroll : 0; }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(Convert.ToString(message, CultureInfo.InvariantCulture), false); }
		public static void LogError(object message) { Write(Convert.ToString(message), true); }
		/// <summary>Counted, as engine errors are.</summary>
		public static void LogException(Exception e) { Host.Error(e.ToString()); }
		/// <summary>There is no renderer, so nothing is drawn.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		internal static void Write(string line, bool error)
		{
			Host.Log.Add(line);
			if (Host.Echo) (error ? Console.Error : Console.Out).WriteLine(line);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		static readonly string[] textTypes = { ".txt", ".xml", ".bytes", ".json", ".csv" };
		static readonly string[] imageTypes = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };

		/// <summary>dataPath/Resources/path with any extension: text as TextAsset, images as
		/// Texture2D, else null.</summary>
		public static Object Load(string path)
		{
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (Array.IndexOf(textTypes, ext) >= 0) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
				if (Array.IndexOf(imageTypes, ext) >= 0) return new Texture2D(1, 1) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public static class QualitySettings
	{
		public static string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		static int level = 3;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static float fogDensity = 0.01f;
		public static Color fogColor = Color.grey;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}

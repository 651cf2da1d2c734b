// Stand-in for Unity 3's UnityEngine.Input and KeyCode, fed by a headless driver (keys and buttons share one name space).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { DoubleQuote, Ampersand, Alpha1, Alpha2, Alpha3, World0 }

	public static class Input
	{
		public static float GetAxis(string name) => GetAxisRaw(name);
		public static float GetAxisRaw(string name) => Headless.InputDriver.axes.TryGetValue(name, out float v) ? v : 0;
		public static bool GetButton(string name) => Headless.InputDriver.now.Contains(name);
		public static bool GetButtonDown(string name) => Headless.InputDriver.downs.Contains(name);
		public static bool GetKey(string name) => GetButton(name);
		public static bool GetKeyDown(string name) => GetButtonDown(name);
		public static bool GetKeyDown(KeyCode key) => GetButtonDown(KeyName(key));
		// Screen coordinates (y up) from the driver's GUI position.
		public static Vector3 mousePosition => new Vector3(Headless.InputDriver.MousePosition.x, Screen.height - Headless.InputDriver.MousePosition.y, 0);

		internal static string KeyName(KeyCode k)
		{
			switch (k)
			{
				case KeyCode.DoubleQuote: return "\"";
				case KeyCode.Ampersand: return "&";
				case KeyCode.World0: return "world 0";
			}
			string s = k.ToString();
			return s.StartsWith("Alpha") ? s.Substring(5) : s.ToLowerInvariant();
		}
	}
}

namespace UnityEngine.Headless
{
	// Public input driver: key names are Unity's ("escape", "f7", "left ctrl", "1"), buttons ("Fire1", "Jump") share the name space.
	public static class InputDriver
	{
		static readonly List<string> presses = new List<string>();
		static readonly Dictionary<string, float> holds = new Dictionary<string, float>();
		static readonly Dictionary<string, float> pendingAxes = new Dictionary<string, float>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> now = new HashSet<string>(), before = new HashSet<string>(), downs = new HashSet<string>();

		public static Vector2 MousePosition;

		// Down during the next frame only.
		public static void Press(string name) => presses.Add(name);
		// Held from the next frame for this many seconds of real time (at least one frame).
		public static void Hold(string name, float seconds) => holds[name] = seconds;
		// Stays until changed; "Mouse X"/"Mouse Y" are per-frame deltas, back to 0 after one frame.
		public static void SetAxis(string name, float value) => pendingAxes[name] = value;

		internal static void Edges(float dt)
		{
			before = now;
			now = new HashSet<string>(presses);
			downs = new HashSet<string>(presses);
			presses.Clear();
			foreach (string k in new List<string>(holds.Keys))
			{
				now.Add(k);
				if ((holds[k] -= dt) <= 1e-5f) holds.Remove(k);
			}
			foreach (string k in now) if (!before.Contains(k)) downs.Add(k);
			axes.Remove("Mouse X");
			axes.Remove("Mouse Y");
			foreach (var a in pendingAxes) axes[a.Key] = a.Value;
			pendingAxes.Clear();
		}

		internal static void Clear()
		{
			presses.Clear();
			holds.Clear();
			pendingAxes.Clear();
			axes.Clear();
			now = new HashSet<string>();
			before = new HashSet<string>();
			downs = new HashSet<string>();
			MousePosition = new Vector2(0, 0);
		}
	}
}

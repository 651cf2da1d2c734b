// Stand-in for Unity 3's IMGUI (GUI, GUIContent, GUIStyle, GUIStyleState, GUISkin, Event, Graphics.DrawTexture), headless: controls are hit-tested and recorded (GUIDriver.cs), nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Headless;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleCenter }

	public enum ScaleMode { StretchToFill }

	public enum EventType { MouseDown, MouseUp, Repaint, Layout, Used }

	public class Event
	{
		public EventType type;
		// Screen position of the mouse (GUI coordinates: y down).
		public Vector2 mousePosition;
		public static Event current { get; internal set; } = new Event(EventType.Layout, new Vector2(0, 0));

		internal Event(EventType type, Vector2 mousePosition)
		{
			this.type = type;
			this.mousePosition = mousePosition;
		}
	}

	[Serializable]
	public class GUIContent
	{
		public string text = "";
		public string tooltip = "";
		public Texture image;

		public GUIContent() {}
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image) { this.image = image; }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = new Color(0, 0, 0, 1);
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public TextAnchor alignment;
		public int fontSize;

		// Height of a text line: the font size (13 when 0, the default font) plus spacing.
		public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) + 3; } }
	}

	// A skin is an asset (a ScriptableObject in Unity): referenced, not copied, by Instantiate.
	public class GUISkin : Object
	{
		public GUIStyle label = Make("label"), button = Make("button"), box = Make("box"), window = Make("window"), toggle = Make("toggle");
		public GUIStyle horizontalSlider = Make("horizontalslider"), horizontalSliderThumb = Make("horizontalsliderthumb");
		public GUIStyle[] customStyles = new GUIStyle[0];

		static readonly GUIStyle none = new GUIStyle();
		static readonly HashSet<string> warned = new HashSet<string>();

		static GUIStyle Make(string name) { return new GUIStyle { name = name }; }

		// Case-insensitive: built-in styles by their field name, then customStyles by style name.
		public GUIStyle GetStyle(string styleName)
		{
			string[] keys = { "label", "button", "box", "window", "toggle", "horizontalslider", "horizontalsliderthumb" };
			GUIStyle[] styles = { label, button, box, window, toggle, horizontalSlider, horizontalSliderThumb };
			for (int i = 0; i < keys.Length; i++)
				if (string.Equals(keys[i], styleName, StringComparison.OrdinalIgnoreCase)) return styles[i];
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			if (warned.Add(styleName)) Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return none;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		// State reset before every OnGUI call and set from the window's call before its function (GuiPass).
		public static bool enabled = true;
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		// Tooltip of the control under the mouse, for controls drawn so far in this OnGUI / window function.
		public static string tooltip = "";

		static GUISkin current, defaultSkin;
		public static GUISkin skin
		{
			get
			{
				if ((object)current != null) return current;
				if ((object)defaultSkin == null) defaultSkin = new GUISkin { name = "Default" };
				return defaultSkin;
			}
			set { current = value; }
		}

		public static void Label(Rect position, string text, GUIStyle style = null) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style = null) { GuiPass.Control("label", position, content, false, null, out _); }

		public static void Box(Rect position, string text, GUIStyle style = null) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style = null) { GuiPass.Control("box", position, content, false, null, out _); }

		public static bool Button(Rect position, string text, GUIStyle style = null) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style = null)
		{
			return GuiPass.Control("button", position, content, true, null, out _) == GuiPass.Clicked;
		}

		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style = null)
		{
			return GuiPass.Control("toggle", position, content, true, value ? "on" : "off", out _) == GuiPass.Clicked ? !value : value;
		}

		// A press or release on the slider sets the value in proportion to the mouse's x within its rect.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider = null, GUIStyle thumb = null)
		{
			string text = value.ToString("0.###", CultureInfo.InvariantCulture);
			Rect sr;
			if (GuiPass.Control("slider", position, new GUIContent(text), true, null, out sr) != GuiPass.None && sr.width > 0)
				value = leftValue + Mathf.Clamp01((Event.current.mousePosition.x - sr.x) / sr.width) * (rightValue - leftValue);
			return value;
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true)
		{
			if (image != null) GuiPass.Control("texture", position, new GUIContent(image), false, null, out _);
		}

		// The function is called after the calling OnGUI returns, with coordinates relative to clientRect.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style = null) { return Window(id, clientRect, func, new GUIContent(text), style); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style = null)
		{
			GuiPass.AddWindow(id, clientRect, func, content, style);
			return clientRect;
		}

		public static void BringWindowToFront(int windowID) { GuiPass.Focus(windowID, true); }
		public static void BringWindowToBack(int windowID) { GuiPass.Focus(windowID, false); }
	}

	// Inside OnGUI, draws like GUI.DrawTexture (under GUI.matrix and window offsets): recorded as a texture.
	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { GUI.DrawTexture(screenRect, texture); }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
			GUI.DrawTexture(screenRect, texture);
		}
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color)
		{
			GUI.DrawTexture(screenRect, texture);
		}
	}
}

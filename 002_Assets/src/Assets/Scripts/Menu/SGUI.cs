using System;
using UnityEngine;

[Serializable]
public class SGUI
{
	private static JFont font;

	public static void SetFont(JFont jfont)
	{
		font = jfont;
	}

	public static void Label(Rect rect, string text, GUIStyle style)
	{
		GUI.Label(rect, text, style);
	}

	// buttons and toggles also carry their text as the tooltip, which the menus compare for their hover sounds
	public static bool Button(Rect rect, string text, GUIStyle style)
	{
		return GUI.Button(rect, new GUIContent(text, text), style);
	}

	public static bool Toggle(Rect rect, bool value, string text, GUIStyle style)
	{
		return GUI.Toggle(rect, value, new GUIContent(text, text), style);
	}

	public static void Box(Rect rect, string text, GUIStyle style)
	{
		GUI.Box(rect, text, style);
	}

	public static Rect Window(int id, Rect rect, GUI.WindowFunction func, string title, GUIStyle style)
	{
		return GUI.Window(id, rect, func, title, style);
	}

	// (widest line, lines * line height) in the current font; zero before the font is loaded.
	public static Vector2 GetDimensions(Rect rect, string text, GUIStyle style)
	{
		if (font == null) return Vector2.zero;
		string[] lines = text.Split('\n');
		float width = 0;
		foreach (string line in lines)
			width = Mathf.Max(width, font.GetWidth(line));
		return new Vector2(width, lines.Length * font.lineHeight);
	}
}

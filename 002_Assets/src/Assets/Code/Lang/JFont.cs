using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class JFont
{
	public int lineHeight;

	private Dictionary<int, int> advances = new Dictionary<int, int>();

	public JFont(string fnt, Texture2D page)
	{
		// Glyphs are not drawn (the text goes to the GUI controls), so the page texture is not kept.
		foreach (string line in fnt.Split('\n')) {
			string[] tokens = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length == 0) continue;
			Dictionary<string, int> values = new Dictionary<string, int>();
			for (int i = 1; i < tokens.Length; i++) {
				string[] kv = tokens[i].Split('=');
				int v;
				if (kv.Length == 2 && int.TryParse(kv[1], out v)) values[kv[0]] = v;
			}
			if (tokens[0] == "common")
				lineHeight = values["lineHeight"];
			else if (tokens[0] == "char")
				advances[values["id"]] = values["xadvance"];
		}
		if (lineHeight <= 0) throw new Exception("Font has no common lineHeight");
	}

	// Advance of one character; a missing glyph is drawn as '?'.
	private int Advance(char c)
	{
		int a;
		if (advances.TryGetValue(c, out a)) return a;
		return advances.TryGetValue('?', out a) ? a : 0;
	}

	// Width of one line of text in font pixels.
	public float GetWidth(string line)
	{
		float width = 0;
		for (int i = 0; i < line.Length; i++)
			width += Advance(line[i]);
		return width;
	}
}

using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

[Serializable]
public class Utils
{
	// Scene graph

	// Depth-first search of root and its descendants by name; null if absent.
	public static Transform Find(Transform root, string name)
	{
		if (root.name == name) return root;
		foreach (Transform child in root) {
			Transform found = Find(child, name);
			if (found) return found;
		}
		return null;
	}

	public static Component FindComponentInParents(Transform t, Type type)
	{
		for (; t; t = t.parent) {
			Component c = t.GetComponent(type);
			if (c) return c;
		}
		return null;
	}

	public static void setRender(Transform t, bool render)
	{
		if (t.renderer) t.renderer.enabled = render;
		foreach (Transform child in t)
			setRender(child, render);
	}

	public static void SetActiveChecked(Transform t, bool active)
	{
		if (!t) throw new Exception("SetActiveChecked: transform is null");
		t.gameObject.active = active;
		foreach (Transform child in t)
			SetActiveChecked(child, active);
	}

	// Shows or hides an object's renderers; null is allowed.
	public static void SetEnabled(GameObject go, bool enabled)
	{
		if (go) setRender(go.transform, enabled);
	}

	public static string GetPath(Transform t)
	{
		string path = "/" + t.name;
		for (t = t.parent; t; t = t.parent)
			path = "/" + t.name + path;
		return path;
	}

	// Parsing and IDs (data always uses the invariant format)

	public static int ParseInt(string s)
	{
		return int.Parse(s.Trim(), CultureInfo.InvariantCulture);
	}

	public static float ParseFloat(string s)
	{
		return float.Parse(s.Trim(), CultureInfo.InvariantCulture);
	}

	public static string MakeOutfitUID(OutfitType type, string name)
	{
		return (int)type + ":" + name;
	}

	public static string ExtractNameFromOutfitUID(string uid)
	{
		return uid.Substring(uid.IndexOf(':') + 1);
	}

	public static bool ArrayContains(string[] array, string s)
	{
		return Array.IndexOf(array, s) >= 0;
	}

	// Input

	public static bool ShootButton() { return Input.GetButton("Fire1"); }

	public static bool ShootButtonDown() { return Input.GetButtonDown("Fire1"); }

	public static bool ReloadButtonDown() { return Input.GetKeyDown("r"); }

	public static bool ZoomButtonDown() { return Input.GetButtonDown("Fire2"); }

	// Environment

	public static bool IsEditor() { return Application.isEditor; }

	// This build is a desktop player.
	public static bool IsWebPlayer() { return false; }

	// URL of a file in the data folder (the project folder in the editor).
	public static string GetDataPath(string relativePath)
	{
		string basePath = Application.isEditor ? Application.dataPath + "/.." : Application.dataPath;
		return "file://" + basePath + "/" + relativePath;
	}

	// Geometry

	// Pixel rect (top-left origin) in a 1024x1024 texture to UVs (bottom-left origin).
	public static Rect UVRect1024(float x, float y, float w, float h)
	{
		return new Rect(x / 1024, 1 - (y + h) / 1024, w / 1024, h / 1024);
	}

	// Distance on the ground plane, ignoring height.
	public static float GetAtlasDistance(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	public static float GetAtlasDistance(Transform a, Transform b)
	{
		return GetAtlasDistance(a.position, b.position);
	}

	// Text (in the language's culture)

	public static string MoneyToString(int money)
	{
		return money.ToString("C", Language.cultureInfo);
	}

	public static string NumberToString(int number)
	{
		return number.ToString("N0", Language.cultureInfo);
	}

	// ${KEY} -> vars[KEY] (unknown keys stay), then $[KEY] -> Language.Get(KEY).
	public static string SubstituteVariables(string text, Hashtable vars)
	{
		if (vars != null) {
			text = Regex.Replace(text, @"\$\{(.*?)\}", m => {
				object v = vars[m.Groups[1].Value];
				return v != null ? v.ToString() : m.Value;
			});
		}
		return Regex.Replace(text, @"\$\[(.*?)\]", m => Language.Get(m.Groups[1].Value));
	}

	public static void Panic(string message)
	{
		Debug.LogError(message);
		GameState.SetPanicText(message);
	}
}

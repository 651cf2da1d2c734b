// Blank placeholder art for the scenes the host builds: every texture, style, sound or material that a config leaves unset gets a blank one named after its field.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Art
{
	public static Texture2D Tex(string name, int width = 64, int height = 64)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	public static AudioClip Clip(string name, float length = 0.5f)
	{
		return new AudioClip(name, length);
	}

	public static SoundDesc Sound(string name)
	{
		SoundDesc s = new SoundDesc();
		s.clip = Clip(name);
		return s;
	}

	// Fills the unset art of o and of the [Serializable] configs it holds; returns o.
	public static T Fill<T>(T o)
	{
		Fill(o, 0);
		return o;
	}

	static void Fill(object o, int depth)
	{
		if (o == null || depth > 4) return;
		foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			object v = f.GetValue(o);
			if (v == null || (v is UnityEngine.Object && !(UnityEngine.Object)v))
			{
				v = Make(t, f.Name);
				if (v != null) f.SetValue(o, v);
			}
			else if (t == typeof(SoundDesc[]) && ((Array)v).Length == 0)
				f.SetValue(o, Sounds(f.Name, 8));
			else if (t.IsArray && IsConfig(t.GetElementType()))
				foreach (object e in (Array)v) Fill(e, depth + 1);
			else if (IsConfig(t))
				Fill(v, depth + 1);
		}
	}

	static object Make(Type t, string name)
	{
		if (t == typeof(Texture) || t == typeof(Texture2D)) return Tex(name);
		if (t == typeof(RenderTexture)) return new RenderTexture(512, 512, 24);
		if (t == typeof(GUIStyle)) return new GUIStyle();
		if (t == typeof(AudioClip)) return Clip(name);
		if (t == typeof(Material)) return new Material(Shader.Find("Diffuse"));
		if (t == typeof(SoundDesc)) return Sound(name);
		if (t == typeof(SoundDesc[])) return Sounds(name, 8);
		if (IsConfig(t))
		{
			object o = Activator.CreateInstance(t);
			Fill(o, 1);
			return o;
		}
		return null;
	}

	static SoundDesc[] Sounds(string name, int n)
	{
		SoundDesc[] a = new SoundDesc[n];
		for (int i = 0; i < n; i++) a[i] = Sound(name + i);
		return a;
	}

	// A plain [Serializable] class of the game's (a config or descriptor), not an engine object.
	static bool IsConfig(Type t)
	{
		return t.IsClass && t != typeof(string) && !t.IsArray && t.IsSerializable && t.Assembly == typeof(SoundDesc).Assembly
			&& !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
	}
}

// Drives the game as the host does: the host's scenes, a fresh start (the engine and the game's statics as in a new process), frames and clicks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Player
{
	public const float Frame = 1f / 30f;
	public static readonly string Data = Path.Combine(AppContext.BaseDirectory, "Data");

	// Starts the game in scene with the progress kept in prefs (a new temporary file if null).
	public static void Boot(string scene, string prefs = null, string data = null)
	{
		// The snapshot below is taken only on the first Boot, after the engine reset and before
		// any scene has run, so it holds the statics as a new process has them. Every later Boot
		// restores from it.
		Engine.Reset();
		if (statics == null)
		{
			statics = new List<KeyValuePair<FieldInfo, object>>();
			// Open generic types are skipped because their static fields can't be read without
			// type arguments. Constants can't be set, and readonly fields keep the value their
			// type initialiser gave them.
			foreach (Type t in typeof(Persistent).Assembly.GetTypes())
				if (!t.ContainsGenericParameters)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsLiteral) statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
		}
		// Each restore gets a fresh copy, so a test that changes a cloned static, such as an array
		// element, can't change the snapshot used by the next Boot.
		foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, Copy(s.Value));
		Engine.Exceptions.Clear();
		UnityEngine.Random.seed = 1;  // the same game every run
		// Without prefs, a new empty temporary file means no progress carries over from an earlier
		// test.
		Scenes.Setup(data ?? Data, prefs ?? Path.GetTempFileName());
		Application.LoadLevel(scene);
		Frames(1);
	}

	// The game's static fields as a new process has them.
	static List<KeyValuePair<FieldInfo, object>> statics;

	/// <summary>
	/// Only ICloneable values are cloned. Strings are left as they are because they are immutable.
	/// Any other object is the same instance in the snapshot and in the game.
	/// </summary>
	static object Copy(object value)
	{
		ICloneable c = value as ICloneable;
		return c != null && !(value is string) ? c.Clone() : value;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Step(Frame);
	}

	public static void Wait(float seconds)
	{
		// Rounds up, so the game never runs for less than the given time: 1 s is 30 frames, 7 s is
		// 210.
		Frames(Mathf.CeilToInt(seconds / Frame));
	}

	public static void Click(string text)
	{
		// The failure message carries the whole screen, to show what was there to click instead.
		Assert.True(GuiDriver.Click(text), "nothing to click: " + text + "\n" + GuiDriver.Screen());
		Frames(3);  // the hover, the click, what it started
	}

	// A button held for the given time, while the game runs.
	public static void Hold(string button, float seconds)
	{
		InputDriver.Hold(button, seconds);
		Wait(seconds);
	}

	// A key or button pressed for one frame.
	public static void Press(string button)
	{
		InputDriver.Press(button);
		Frames(1);
	}

	// An axis for the given time (Mouse X/Y: one frame's delta).
	public static void Axis(string name, float value, float seconds)
	{
		InputDriver.SetAxis(name, value);
		Wait(seconds);
		// The axis goes back to 0, so the input doesn't carry on into the next step.
		InputDriver.SetAxis(name, 0);
	}

	public static string Screen { get { return GuiDriver.Screen(); } }

	// From a fresh start to the main menu: intro, the first-run language chooser saved as it is.
	public static void ToMainMenu(string prefs = null)
	{
		Boot("Preloader", prefs);
		Wait(7);
		// The chooser only appears when the prefs hold no language yet; with saved prefs there is
		// no Save, and Click returns false.
		if (GuiDriver.Click("Save")) Frames(2);
		Assert.Equal(GameState.MENU, GameState.GetState());
	}

	// To the main menu as a player with this progress: the game makes a new store, the money, XP and campaign progress are written into it
	// as the store keeps them, and the game starts again with it. Returns the prefs file.
	public static string ToMainMenu(int money, int xp, int highestMission = -1)
	{
		string prefs = Path.GetTempFileName();
		ToMainMenu(prefs);
		// These are written only once the first boot has created the store, and the second boot
		// makes the game read them back.
		PlayerPrefs.SetInt("ud.bloodMoney", money);
		PlayerPrefs.SetInt("ud.xp", xp);
		PlayerPrefs.SetInt("ud.highest_mission_finished", highestMission);
		ToMainMenu(prefs);
		return prefs;
	}

	// From the main menu (a new player's, or the one in prefs) to the mission set-up, with the duration picker's arrow clicked times.
	public static void MissionSetup(string durationArrow, int times, string prefs = null)
	{
		ToMainMenu(prefs);
		Click("Start mission");
		Wait(1);
		for (int i = 0; i < times; i++) Click(durationArrow, 0);
	}

	// Play, then a click on each of the mission's two story pages: the game starts.
	public static void PlayThroughTheStory()
	{
		Click("Play");
		for (int page = 0; page < 2; page++)
		{
			GuiDriver.ClickAt(512, 320);
			Frames(2);
		}
	}

	// Clicks the n-th (0 = top) enabled button whose text or tooltip is text: for look-alike buttons such as the pickers' arrows
	// (which drop their tooltip while the select sound plays, so this waits for it); at is the point across it (a slider's value).
	public static void Click(string text, int n, float at = 0.5f)
	{
		Assert.True(GuiDriver.Click(text, n + 1, at), "no button " + n + ": " + text + "\n" + Screen);
		Wait(1);
	}

	// The network events that the game's listeners get from now on.
	public static List<string> Events()
	{
		// The log only sees events from this call on. The returned list is the log's own, so it
		// keeps filling as events arrive.
		EventLog log = new EventLog();
		Persistent.GetNWC().AddListener(log);
		return log.Got;
	}

	// What the native Steam stand-in prints to the process's stdout (as "[steam] achievement CHICKEN") while act runs.
	public static string SteamOutput(Action act)
	{
		string file = Path.GetTempFileName();
		// Flag 1 is write-only; the temporary file is new and empty, so nothing needs truncating.
		// saved keeps the real stdout.
		int fd = open(file, 1), saved = dup(1);
		// The native code writes straight to descriptor 1, which Console.SetOut would not catch.
		dup2(fd, 1);
		// The finally block restores stdout even when act fails an assertion, so later output
		// isn't lost into the file.
		try { act(); }
		finally { dup2(saved, 1); close(saved); close(fd); }
		return File.ReadAllText(file);
	}

	[DllImport("libc")] static extern int open(string path, int flags);
	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int fd, int to);
	[DllImport("libc")] static extern int close(int fd);

	public class EventLog
	{
		public readonly List<string> Got = new List<string>();
		public void ParseNetworkEvent(string e) { Got.Add(e); }
	}
}

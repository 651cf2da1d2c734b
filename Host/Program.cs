// The start of the game without Unity: builds the scenes, loads the first one, runs the frame loop and reads typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Headless;

public static class Program
{
	const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		string data = Path.Combine(AppContext.BaseDirectory, "Data");
		string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".townhall-defence.prefs");
		string scene = "Preloader";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--data": data = args[i + 1]; break;
				case "--prefs": prefs = args[i + 1]; break;
				case "--scene": scene = args[i + 1]; break;
				default: Console.Error.WriteLine("usage: Host [--data DIR] [--prefs FILE] [--scene NAME]"); return 2;
			}
		}
		Scenes.Setup(Path.GetFullPath(data), prefs);
		Engine.LevelLoaded = name => Console.WriteLine("[level] " + name);
		Application.LoadLevel(scene);
		Engine.Step(FrameTime);

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try
			{
				if (!Run(line)) break;
			}
			catch (Exception e)
			{
				Console.WriteLine("[error] " + e);
			}
		}
		if (!Engine.QuitRequested)
		{
			Application.Quit();
			Engine.Step(FrameTime);
		}
		Console.WriteLine("[quit]");
		return 0;
	}

	// One typed command; false ends the program.
	static bool Run(string line)
	{
		string[] w = line.Split(' ', 2);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0])
		{
			case "wait": Frames(Mathf.CeilToInt(Number(arg) / FrameTime)); break;
			case "frames": Frames(int.Parse(arg)); break;
			case "screen": Console.Write(GuiDriver.Screen()); break;
			case "click":
			{
				// "click TEXT #N @F": the Nth of the controls that match, top to bottom, at F (0 to 1) across its width
				float at = 0.5f;
				int nth = 0, cut = arg.LastIndexOf(" @");
				if (cut > 0) { at = Number(arg.Substring(cut + 2)); arg = arg.Substring(0, cut); }
				cut = arg.LastIndexOf(" #");
				if (cut > 0 && int.TryParse(arg.Substring(cut + 2), out nth)) arg = arg.Substring(0, cut);
				if (!GuiDriver.Click(arg, nth, at)) Console.WriteLine("[error] nothing to click: " + arg);
				else Frames(2);
				break;
			}
			case "press": InputDriver.Press(arg); Frames(1); break;
			case "hold":
			{
				int cut = arg.LastIndexOf(' ');
				// held from now while the next commands run, so that it can be held with a press (left ctrl + f7)
				InputDriver.Hold(arg.Substring(0, cut), Number(arg.Substring(cut + 1)));
				break;
			}
			case "axis":
			{
				int cut = arg.LastIndexOf(' ');
				InputDriver.SetAxis(arg.Substring(0, cut), Number(arg.Substring(cut + 1)));
				break;
			}
			case "quit": return false;
			default: Console.WriteLine("[error] commands: wait S, frames N, screen, click TEXT [#N] [@F], press NAME, hold NAME S, axis NAME V, quit"); break;
		}
		return true;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
			Engine.Step(FrameTime);
	}
}

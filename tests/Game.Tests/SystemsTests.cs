/*
 * Boot and hotkey checks: a data folder without settings.txt must end in the Panic scene, and Ctrl
 * with F7 or F8 steps the quality level down or up.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class BootTests
{
	[Fact]
	public void MissingSettingsEndInThePanicScene()
	{
		string data = Directory.CreateTempSubdirectory().FullName;
		// Copies every data file except settings.txt into a fresh temporary folder, keeping
		// relative paths, so the preloader below boots from that folder.
		foreach (string f in Directory.GetFiles(Player.Data, "*", SearchOption.AllDirectories))
		{
			if (f.EndsWith("settings.txt")) continue;
			string to = Path.Combine(data, Path.GetRelativePath(Player.Data, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		Player.Boot("Preloader", null, data);
		Player.Wait(3);
		Assert.Equal(GameState.FAILED, GameState.GetState());
		Assert.Equal("Panic", Application.loadedLevelName);
		Assert.Contains("error reading settings file", Player.Screen);
	}

	[Fact]
	public void CtrlF7AndF8StepTheQualityLevel()
	{
		Player.ToMainMenu();
		int level = (int) QualitySettings.currentLevel;
		InputDriver.Hold("left ctrl", 1);
		InputDriver.Press("f7");
		Player.Frames(1);
		Assert.Equal(level - 1, (int) QualitySettings.currentLevel);
		InputDriver.Press("f8");
		Player.Frames(1);
		Assert.Equal(level, (int) QualitySettings.currentLevel);
	}
}

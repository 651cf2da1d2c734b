using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

// Steam (issue 7's jobs): a won mission's score goes up and the end waits for it, the Score scene's Done shows it on its board
// and in the total score; the board's rules as the highscore menu reads them. The Steam stand-in keeps scores for the whole
// test run, so each test uses its own mission and threat level.
public class SteamTests
{
	static PlatformPlugin Steam { get { return Persistent.GetPlatformPlugin(); } }

	static bool Shows(string text)
	{
		// Matches a control's whole text, unlike the Contains checks on the screen dump.
		return GuiDriver.Controls.Any(c => c.Text == text);
	}

	// From the main menu: one minute of the Townhall mission at this threat level, a kill or more, up to the mission's end.
	static void WinTownhall(int threat)
	{
		Player.Click("Start mission");
		Player.Wait(1);
		for (int i = 0; i < threat; i++) Player.Click("HorizontalPickerNextButton", 0);
		// At the lowest threat, the threat picker's previous arrow is disabled, so the duration's
		// previous arrow is the first enabled one. Two clicks down give 1 minute.
		for (int i = 0; i < 2; i++) Player.Click("HorizontalPickerPreviousButton", threat > 0 ? 1 : 0);
		Assert.Contains("1 minutes", Player.Screen);
		Player.Click("Play");
		Player.Wait(2);
		Player.Press("Fire1");
		Player.Wait(1);
		Player.Press("Fire1");
		Player.Wait(9);
		InputDriver.Hold("Fire1", 3);
		Player.Wait(3);
		// At most 60 s of frames (1800); the loop stops as soon as the state leaves GAME.
		for (int i = 0; i < 60 * 30 && GameState.GetState() == GameState.GAME; i++) Player.Frames(1);
	}

	[Fact]
	public void AWonMissionsEndWaitsForTheUploadThenAddsItsKills()
	{
		Player.ToMainMenu(0, 100000);
		// Steam keeps its stats for the whole run, so the test compares the change, not the total.
		int kills = Steam.GetStatInt(eStat.KILLS);
		WinTownhall(1);
		Assert.Equal(GameState.HS_SUBMIT, GameState.GetState());
		// The end holds in HS_SUBMIT while the upload runs, and the next frame completes it.
		Assert.Equal(SteamPlugin.SUS_UPLOAD, SteamPlugin.GetScoreUploadState());
		Player.Frames(1);
		Assert.Equal(SteamPlugin.SUS_DONE, SteamPlugin.GetScoreUploadState());
		Assert.Equal(GameState.HS_WAIT_CLICK, GameState.GetState());
		int gameKills = ScoreSystem.GetInstance().GetGameKills();
		Assert.True(gameKills > 0);
		Assert.Equal(kills + gameKills, Steam.GetStatInt(eStat.KILLS));
	}

	[Fact]
	public void DoneOnTheScoreOpensTheMissionsBoardWithThePlayersScore()
	{
		Player.ToMainMenu(0, 100000);
		WinTownhall(2);
		int score = ScoreSystem.GetInstance().GetTotalScore().totalRoundScore;
		Player.Wait(6);
		Player.Press("Fire1");
		Player.Wait(26);
		Assert.Equal("Score", Application.loadedLevelName);
		Player.Click("Done");
		Player.Wait(1);
		Assert.Contains("Find my score", Player.Screen);
		Assert.True(Shows("Townhall defence") && Shows("High"), Player.Screen);
		Assert.True(Shows("1.") && Shows(score.ToString()), Player.Screen);
		int sum = 0;  // the player's best at High on each mission's board
		foreach (string mission in new[] { "TOWNHALL", "BUS", "CHICKENS", "XMASSACRE" })
		{
			Steam.RequestLeaderboard(mission, 2, true);
			Player.Frames(1);
			sum += Steam.GetLeaderboard().myScore;
		}
		// Four clicks go past the four missions to the total score.
		for (int i = 0; i < 4; i++) Player.Click("HorizontalPickerNextButton", 0);
		// The sum includes this test's score, plus whatever other tests uploaded at High, so it is
		// at least score.
		Assert.True(Shows("Total score") && Shows(Utils.NumberToString(sum)) && sum >= score, Player.Screen);
		Player.Click("Back");
		Player.Wait(1);
		Assert.Equal(GameState.MENU, GameState.GetState());
		Assert.Contains("Start mission", Player.Screen);
	}

	// The player is ranked on the board (global top and around him) once he has a score, unranked before.
	[Fact]
	public void TheBoardShowsThePlayersScoreAndRank()
	{
		Player.ToMainMenu();
		Player.Click("Highscores");
		Player.Wait(1);
		// Three clicks on each picker choose XMASSACRE and difficulty 3, as checked below.
		for (int i = 0; i < 3; i++) Player.Click("HorizontalPickerNextButton", 0);
		for (int i = 0; i < 3; i++) Player.Click("HorizontalPickerNextButton", 1);
		Player.Click("Find my score");
		Player.Wait(0.5f);
		Leaderboard lb = Steam.GetLeaderboard();
		// A myPosition of 0 means unranked.
		Assert.True(lb.levelName == "XMASSACRE" && lb.difficulty == 3 && !lb.isGlobal && lb.myPosition == 0, Player.Screen);
		Assert.True(Shows("No scores yet.") && Shows("0") && !Shows("1."), Player.Screen);

		// This uploads straight through the plugin, without playing a mission.
		Steam.UploadScore("XMASSACRE", 3, 300);
		Player.Frames(1);
		// Each Find my score switches between the two views. The first click showed the board
		// around the player, so the next one shows the global top.
		foreach (bool global in new[] { true, false })
		{
			Player.Click("Find my score");
			Player.Wait(0.5f);
			lb = Steam.GetLeaderboard();
			Assert.Equal(global, lb.isGlobal);
			Assert.True(lb.myPosition == 1 && lb.myScore == 300 && lb.entries.Length == 1 && lb.entries[0].position == 1, Player.Screen);
			Assert.True(Shows("1.") && Shows("300") && !Shows("No scores yet."), Player.Screen);
		}
	}

	// Steam down: the end of a won mission still goes on (the upload failed), and the board says it could not load.
	[Fact]
	public void WithSteamDownTheEndGoesOnAndTheBoardSaysItCouldNotLoad()
	{
		Player.ToMainMenu();
		// Steam goes down before the mission, so the upload at its end fails.
		SteamPlugin.TerminateSteam();
		WinTownhall(0);
		Player.Frames(1);
		Assert.Equal(SteamPlugin.SUS_ERROR, SteamPlugin.GetScoreUploadState());
		Assert.Equal(GameState.HS_WAIT_CLICK, GameState.GetState());
		Player.Wait(6);
		Player.Press("Fire1");
		Player.Wait(26);
		Player.Click("Done");
		Player.Wait(1);
		Assert.True(Shows("Could not load the highscores."), Player.Screen);
	}
}

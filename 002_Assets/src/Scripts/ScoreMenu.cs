/*
 * Shows the end-of-round score screen. Init reads the round results from Persistent.totalScore
 * into four rows of score times multiplier and works out the round and total scores. Update runs a
 * state machine: it counts the rows up one after another, then fades in the round score, money,
 * completion bonus and total money one by one, and Fire1 completes the current step at once. On
 * reaching DONE it adds the money to the user data and notifies the network client, and only then
 * is the Done button enabled, which opens the highscore menu or goes back to the main menu.
 */
using UnityEngine;
using System; // Needed for Exception

[System.Serializable]
public class ScoreMenu : MissionBaseMenu {
	public ScoreConfig scoreConfig = null;
	
	/// <summary>
	/// Holds ScoreRoundResult rows in display order, which is also the order they are counted up.
	/// </summary>
	private UnityScript.Lang.Array roundResults;
	private int roundScore = 0;
	private int killChain = 0;
	private int civilians = 0;
	private int chickens = 0;
	private int totalRoundScore = 0;
	private int completionScore = 0;
	private int totalScore = 0;
	
	private bool hasWon = false;
	
	/// <summary>
	/// Moves through COUNTING_ROUND_RESULTS, then the four SHOWING states, then DONE.
	/// </summary>
	private ScoreMenuState state = ScoreMenuState.COUNTING_ROUND_RESULTS;
	
	/// <summary>
	/// Each alpha is raised from 0 to 1 while its state is active and is the opacity of its panel.
	/// </summary>
	private float roundResultAlpha = 0;
	private float roundResultMoneyAlpha = 0;
	private float roundResultCompletionBonusAlpha = 0;
	private float roundResultTotalMoneyAlpha = 0;
	
	private HighscoreMenu highscoreMenu = null;

	public void Start() {
		Init();
	}

	public override void Init() {
		base.Init();
		
		Persistent.SetLockCursor(false);
		
		title = Language.Get("MENU_SCORE_TITLE");

		GlobalSettings globals = null;
		
		globals = GameplaySettings.GetGlobals();

		roundScore = Persistent.totalScore.roundScore;
		killChain = Persistent.totalScore.maxKillchain;
		civilians = Persistent.totalScore.civiliansLeft;
		chickens = Persistent.totalScore.chickens;
		// Completion bonus scales with the game length; for example a bonus of 500 and a length of
		// 3 gives 1500.
		completionScore = globals.GetCompletionBonus() * UserData.GetInstance().gameLength;
		hasWon = Persistent.totalScore.hasWon;
		
		roundResults = new UnityScript.Lang.Array();
		
		roundResults.Add(new ScoreRoundResult(Language.Get("MENU_SCORE_BUCKETS_OF_BLOOD"),
			roundScore, 1, ScoreSounds.instance.scoreFinal));
		roundResults.Add(new ScoreRoundResult(Language.Get("MENU_SCORE_KILLCHAIN_BONUS"), killChain,
			globals.killChainBonus, ScoreSounds.instance.scoreKillchain));
		roundResults.Add(new ScoreRoundResult(Language.Get("MENU_SCORE_CIVILIAN_BONUS"), civilians,
			globals.civiliansBonus, ScoreSounds.instance.scoreCivilians));
		roundResults.Add(new ScoreRoundResult(Language.Get("MENU_SCORE_CHICKEN_BONUS"), chickens,
			globals.chickenBonus, ScoreSounds.instance.scoreChicken));
		
		totalRoundScore = GetTotalFromRoundResults();
		
		// The completion bonus counts only when the round was won, although it is always shown.
		totalScore = totalRoundScore + (hasWon ? completionScore : 0);
		Sounds.SetPlayerAudio(Camera.main.GetComponent(typeof(AudioSource)) as AudioSource);
	}
	
	/// <summary>
	/// Sums final score times multiplier over all rows, for example 120×1 + 4×50 = 320 for the
	/// first two rows.
	/// </summary>
	int GetTotalFromRoundResults() {
		int total = 0;
		
		foreach (ScoreRoundResult result in roundResults) {
			total = total + result.finalScore * result.multiplier;
		}
		return total;
	}
	
	public void DrawButtons() {
		// Keeps the Done button disabled until the state is DONE; the setting is turned back on
		// afterwards so later controls are not affected.
		if (state != ScoreMenuState.DONE) GUI.enabled = false;
		
		if (SGUI.Button(scoreConfig.doneButtonRect, Language.Get("MENU_SCORE_BUTTON_DONE"), GetButtonStyle()))
		{
			// With highscores enabled, the highscore menu takes over drawing in OnGUI, which
			// switches to the main menu once it reports done.
			if (Persistent.GetPlatform().EnableHighscores()) {
				highscoreMenu = GetComponent(typeof(HighscoreMenu)) as HighscoreMenu;
				
				if (!highscoreMenu) throw new Exception("Couldn't find a highscoreMenu!");

				highscoreMenu.Init();
				
				highscoreMenu.SetMissionAndDifficulty(Persistent.GetMissionName(), Persistent.difficulty);
			}
			else {
				SwitchToMainMenu();
			}
		}
		
		if (state != ScoreMenuState.DONE) GUI.enabled = true;
	}
	
	private void SwitchToMainMenu() {
		GameState.SetState(GameState.SCORE, GameState.MENU);
	}
	
	/// <summary>
	/// Draws each row with its current counted score, then the round total faded by
	/// roundResultAlpha.
	/// </summary>
	public void DrawRoundScore(int windowId) {
		Rect descriptionRect = scoreConfig.roundScoresDescriptionRect;
		Rect scoreRect = scoreConfig.roundScoresScoreRect;
		Rect multiplierRect = scoreConfig.roundScoresMultiplierRect;
		Rect totalRect = scoreConfig.roundScoresTotalRect;
		
		foreach (ScoreRoundResult res in roundResults) {
			SGUI.Label(descriptionRect, res.description, scoreConfig.roundScoresStyle);

			SGUI.Label(scoreRect, Utils.NumberToString(res.currentScore) + " X", scoreConfig.roundScoresStyle);
			
			// Changes the shared style in place for the multiplier column, then puts back right
			// alignment and the saved colour before the total column.
			scoreConfig.roundScoresStyle.alignment = TextAnchor.UpperLeft;
			Color col = scoreConfig.roundScoresStyle.normal.textColor;
			scoreConfig.roundScoresStyle.normal.textColor = scoreConfig.roundScoresMultiplierColor;
			SGUI.Label(multiplierRect, Utils.NumberToString(res.multiplier), scoreConfig.roundScoresStyle);
			
			scoreConfig.roundScoresStyle.alignment = TextAnchor.UpperRight;
			scoreConfig.roundScoresStyle.normal.textColor = col;
			SGUI.Label(totalRect, Utils.NumberToString(res.currentScore * res.multiplier), scoreConfig.roundScoresStyle);
			descriptionRect.y = descriptionRect.y + scoreConfig.roundScoresOffsets;
			scoreRect.y = scoreRect.y + scoreConfig.roundScoresOffsets;
			multiplierRect.y = multiplierRect.y + scoreConfig.roundScoresOffsets;
			totalRect.y = totalRect.y + scoreConfig.roundScoresOffsets;
		}
		// Saves the GUI alpha and puts it back after drawing, so the fade does not carry over to
		// later drawing.
		float a = GUI.color.a;
		Color customcol = GUI.color;
		customcol.a = roundResultAlpha;
		GUI.color = customcol;
		SGUI.Label(scoreConfig.roundScoreLabelRect, Language.Get("MENU_SCORE_ROUND_SCORE"), scoreConfig.roundScoreLabelStyle);
		SGUI.Label(scoreConfig.roundScoreRect, Utils.NumberToString(totalRoundScore), scoreConfig.roundScoreStyle);
		customcol = GUI.color;
		customcol.a = a;
		GUI.color = customcol;
	}
	
	public void DrawBloodMoney(int windowId) {
		float a = GUI.color.a;
		Color custom = GUI.color;
		custom.a = roundResultMoneyAlpha;
		GUI.color = custom;
		SGUI.Label(scoreConfig.roundMoneyScoreBonusLabelRect, Language.Get("MENU_SCORE_ROUND_SCORE_BONUS"), scoreConfig.roundMoneyLabelStyle);
		SGUI.Label(scoreConfig.roundMoneyScoreBonusRect, Utils.MoneyToString(totalRoundScore), scoreConfig.roundMoneyStyle);
		
		custom = GUI.color;
		custom.a = roundResultCompletionBonusAlpha;
		GUI.color = custom;
		Color col = default(Color);
		// Greys out the completion bonus when the round was lost, then puts back the style's
		// colour after that label.
		if (!hasWon) {
			col = scoreConfig.roundMoneyStyle.normal.textColor;			
			scoreConfig.roundMoneyStyle.normal.textColor = new Color(0.2f, 0.2f, 0.2f, 1);
		}
		SGUI.Label(scoreConfig.roundMoneyCompletionBonusLabelRect, Language.Get("MENU_SCORE_COMPLETION_BONUS"), scoreConfig.roundMoneyLabelStyle);
		SGUI.Label(scoreConfig.roundMoneyCompletionBonusRect, Utils.MoneyToString(completionScore), scoreConfig.roundMoneyStyle);
		if (!hasWon) scoreConfig.roundMoneyStyle.normal.textColor = col;
		
		custom = GUI.color;
		custom.a = roundResultTotalMoneyAlpha;
		GUI.color = custom;
		SGUI.Label(scoreConfig.roundMoneyTotalMoneyLabelRect, Language.Get("MENU_SCORE_TOTAL_MONEY_EARNED"), scoreConfig.roundMoneyLabelStyle);
		SGUI.Label(scoreConfig.roundMoneyTotalMoneyRect, Utils.MoneyToString(totalScore), scoreConfig.roundMoneyStyle);
		
		custom = GUI.color;
		custom.a = a;
		GUI.color = custom;
	}

	/// <summary>
	/// Runs once per frame: advances counting or fading for the current state, then handles a Fire1
	/// press.
	/// </summary>
	public void Update() {
		if (state == ScoreMenuState.COUNTING_ROUND_RESULTS) {
			UpdateCountingRoundResults();
		}
		else if (state == ScoreMenuState.DONE) {
		}
		else {
			UpdateAlphas();
		}
		
		if (Input.GetButtonDown("Fire1")) {
			switch (state) {
				case ScoreMenuState.COUNTING_ROUND_RESULTS:
					// Completes only the first row that is still counting; the next row begins
					// counting on the next frame.
					for (int i = 0; i < roundResults.length; i += 1) {
						ScoreRoundResult result = (ScoreRoundResult)roundResults[i];
						
						if (result.currentScore < result.finalScore) {
							result.currentScore = result.finalScore;
							break;
						}
					}
					break;
					
				case ScoreMenuState.SHOWING_ROUND_RESULT:
					roundResultAlpha = 1;
					break;
					
				case ScoreMenuState.SHOWING_ROUND_RESULT_MONEY:
					roundResultMoneyAlpha = 1;
					break;
					
				case ScoreMenuState.SHOWING_ROUND_RESULT_COMPLETION_BONUS:
					roundResultCompletionBonusAlpha = 1;
					break;
					
				case ScoreMenuState.SHOWING_ROUND_RESULT_TOTAL_MONEY:
					roundResultTotalMoneyAlpha = 1;
					break;
					
				case ScoreMenuState.DONE:
					break;
			}
		}
	}
	
	/// <summary>
	/// Advances only the first unfinished row each frame, so rows are counted one after another;
	/// the state changes only once every row has reached its final score.
	/// </summary>
	public void UpdateCountingRoundResults() {
		bool allDone = true;
		
		for (int i = 0; i < roundResults.length; i += 1) {
			ScoreRoundResult result = (ScoreRoundResult)roundResults[i];
			
			if (result.currentScore < result.finalScore) {
				// Waits while a non-looped sound, such as the previous row's finish sound, is
				// still playing.
				if (!Sounds.PlayerIsLooped() && Sounds.PlayerIsPlaying())
					return;
				
				// A row at zero is just starting, so the looped counter sound is started.
				if (result.currentScore == 0) {
					Sounds.PlayerPlayLooped(ScoreSounds.instance.scoreCounter);
				}
				
				// Integer division, so a final score of 250 gives a minimum step of 2, and scores
				// below 100 give 0, raised to 1.
				int minIncrease = (int)Mathf.Ceil(result.finalScore / 100);
				if (minIncrease == 0) minIncrease = 1;
				
				// Steps by the remaining amount times the frame time, which slows as the row nears
				// its target. Example: final 250, current 0, frame time 0.02 gives 5.
				int increase = (int)((result.finalScore - result.currentScore) * Time.deltaTime);
				if (increase < minIncrease) increase = minIncrease;
				
				result.currentScore = result.currentScore + increase;
				
				// Clamps any overshoot and plays the row's own sound, which also replaces the
				// looped counter sound.
				if (result.currentScore >= result.finalScore) {
					result.currentScore = result.finalScore;
					Sounds.PlayerPlay(result.sound);
				}
				
				allDone = false;
				return;
			}
		}
		
		if (allDone) {
			state = ScoreMenuState.SHOWING_ROUND_RESULT;
		}
	}
	
	/// <summary>
	/// Raises the active panel's alpha by the frame time, taking about one second to fade in, and
	/// moves to the next state once it reaches 1.
	/// </summary>
	public void UpdateAlphas() {
		switch (state) {
			case ScoreMenuState.SHOWING_ROUND_RESULT:
				roundResultAlpha = roundResultAlpha + Time.deltaTime;
				if (roundResultAlpha >= 1) {
					state = ScoreMenuState.SHOWING_ROUND_RESULT_MONEY;
				}
				break;
				
			case ScoreMenuState.SHOWING_ROUND_RESULT_MONEY:
				roundResultMoneyAlpha = roundResultMoneyAlpha + Time.deltaTime;
				if (roundResultMoneyAlpha >= 1) {
					state = ScoreMenuState.SHOWING_ROUND_RESULT_COMPLETION_BONUS;
				}
				break;
				
			case ScoreMenuState.SHOWING_ROUND_RESULT_COMPLETION_BONUS:
				roundResultCompletionBonusAlpha = roundResultCompletionBonusAlpha + Time.deltaTime;
				if (roundResultCompletionBonusAlpha >= 1) {
					state = ScoreMenuState.SHOWING_ROUND_RESULT_TOTAL_MONEY;
				}
				break;
				
			case ScoreMenuState.SHOWING_ROUND_RESULT_TOTAL_MONEY:
				roundResultTotalMoneyAlpha = roundResultTotalMoneyAlpha + Time.deltaTime;
				if (roundResultTotalMoneyAlpha >= 1) {
					// Runs once, on the frame the state becomes DONE, so the money is added a
					// single time.
					UserData.GetInstance().AddBloodMoney(totalScore);
					state = ScoreMenuState.DONE;
					
					PlayKatchiiiingSound();
					NetworkClient nwc = Persistent.GetNWC();
					
					if (nwc) {
						// Sends the earned amount as a "bloodMoney;<amount>" event string and
						// refreshes the high scores.
						nwc.GenerateFakeEvent("bloodMoney;" + totalScore);
						nwc.RefreshHighScores();
					}
				}
				break;
		}
	}
	
	public void PlayKatchiiiingSound() {
		Sounds.PlayerPlay(ScoreSounds.instance.cashRegister);
	}

	public void OnGUI() {
		Persistent.DoGUIScaling();
		
		if (Event.current.type == EventType.Repaint) {
			Persistent.GetInstance().RenderMouseCursor();
		}
		
		if (highscoreMenu) {
			highscoreMenu.Draw();
			
			// Switches only during the Repaint event, so the switch happens once per frame and not
			// on each GUI event.
			if (highscoreMenu.IsDone() && Event.current.type == EventType.Repaint) {
				SwitchToMainMenu();
			}
		}
		else {
			backgroundStripePositions = scoreConfig.backgroundStripePositions;
			DrawCreditsPopup();
			DrawBackground();
			DrawTitle();
			DrawXPAndLevel();
			
			// Shows the blood money drawing as disabled until DONE.
			if (state != ScoreMenuState.DONE) GUI.enabled = false;

			DrawBloodMoney();

			if (state != ScoreMenuState.DONE) GUI.enabled = true;
			
			GUI.Window(MainMenu.WINDOW_ID_SCORE_MENU_ROUND_SCORE, scoreConfig.roundScoreWindowRect, DrawRoundScore, string.Empty, scoreConfig.windowStyle);
			GUI.Window(MainMenu.WINDOW_ID_SCORE_MENU_ROUND_MONEY, scoreConfig.roundMoneyWindowRect, DrawBloodMoney, string.Empty, scoreConfig.windowStyle);

			DrawButtons();
		}
	}
}

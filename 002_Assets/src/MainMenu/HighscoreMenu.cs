/*
 * Shows a Steam leaderboard screen where the player picks a mission and a difficulty and sees the
 * ranked entries for that pair. Init checks the platform and config, builds both pickers, then
 * asks the platform plugin for the first board. Changing either picker or the find-my-score toggle
 * issues a new leaderboard request. Each Draw call reads the plugin's current leaderboard state
 * and renders a loading or error message, or the rows.
 */
using System;
using UnityEngine;

[Serializable]
public class HighscoreMenu : MissionBaseMenu
{
	public HighscoreMenuConfigScript highscoreMenuConfigScript;
	HighscoreMenuConfig highscoreConfig;

	HorizontalTextPicker missionPicker;
	HorizontalTextPicker difficultyPicker;

	bool showLocalScore = false;

	/// <summary>
	/// Init must run before Draw, since Draw relies on highscoreConfig and both pickers being set
	/// here.
	/// </summary>
	override public void Init ()
	{
		if(!Persistent.GetPlatform().IsSteam()) throw new Exception("HighscoreMenu should only be used in Steam!");

		base.Init();

		if(this.highscoreMenuConfigScript == null) throw new Exception("Please assign a highscoreMenuConfigScript!");
		this.highscoreConfig = this.highscoreMenuConfigScript.config;
		// Checked here because DrawHighscores draws this texture behind every even row.
		if(this.highscoreConfig.alternateRowTexture == null) throw new Exception("Please add an alternateRowTexture!");

		// The pickers must exist before RefreshHighscores, which reads their current values.
		this.BuildPickers();
		this.RefreshHighscores();

		this.title = Language.Get("MENU_HIGHSCORE_TITLE");
	}

	/// <summary>
	/// Turns a picker string back into a Difficulty by comparing it with the names of enum values 0
	/// to 3, the same four BuildPickers offers. For example, the name of (Difficulty)2 returns
	/// (Difficulty)2. Any other string throws.
	/// </summary>
	private Difficulty DifficultyStringToDifficulty(string difficultyString)
	{
		for(int i = 0; i < 4; i++)
		{
			var difficulty = (Difficulty) i;
			if(difficulty.ToString() == difficultyString)
				return (Difficulty) i;
		}
		throw new Exception("Couldn't find difficulty: " + difficultyString);
	}

	void BuildPickers()
	{
		// One array is reused for both pickers and replaced before the difficulty options are
		// built, so the two option lists stay separate.
		var pickerOptions = new UnityScript.Lang.Array();
		TextPickerOption pickerOption = null;

		// Build missionPicker
		foreach(var missionDescriptor in Persistent.GetMissionDescriptors().missionDescriptors)
		{
			pickerOption = new TextPickerOption();
			pickerOption.@string = missionDescriptor.name;
			pickerOption.stringTranslationPrefix = "MENU_MISSION_SETUP_MISSION_";
			pickerOption.color = Color.white;
			pickerOptions.Add(pickerOption);
		}
		// A fixed "SCORE" entry follows the mission entries and uses the same translation prefix,
		// so it is the last option in the mission picker.
		pickerOption = new TextPickerOption();
		pickerOption.@string = "SCORE";
		pickerOption.stringTranslationPrefix = "MENU_MISSION_SETUP_MISSION_";
		pickerOption.color = Color.white;
		pickerOptions.Add(pickerOption);

		this.missionPicker = new HorizontalTextPicker((TextPickerOption[]) pickerOptions.ToBuiltin(typeof(TextPickerOption)), 0,
		                                              this.highscoreConfig.previousPickerButtonStyle,
		                                              this.highscoreConfig.nextPickerButtonStyle,
		                                              this.highscoreConfig.previousPickerButtonStyleDisabled,
		                                              this.highscoreConfig.nextPickerButtonStyleDisabled);
		// Choosing a different option in either picker calls RefreshHighscores, which requests a
		// new board for the new pair.
		this.missionPicker.SetPickedOptionCallback(this.RefreshHighscores);

		// Build difficultyPicker
		pickerOptions = new UnityScript.Lang.Array();

		// The option strings are the enum names of values 0 to 3, so DifficultyStringToDifficulty
		// can map them back.
		for(int i = 0; i < 4; i++)
		{
			var difficulty = (Difficulty) i;
			pickerOption = new TextPickerOption();
			pickerOption.@string = difficulty.ToString();
			pickerOption.stringTranslationPrefix = "MENU_MISSION_SETUP_THREAT_LEVEL_";
			pickerOption.color = Color.white;
			pickerOptions.Add(pickerOption);
		}

		this.difficultyPicker = new HorizontalTextPicker((TextPickerOption[]) pickerOptions.ToBuiltin(typeof(TextPickerOption)), 0,
		                                                 this.highscoreConfig.previousPickerButtonStyle,
		                                                 this.highscoreConfig.nextPickerButtonStyle,
		                                                 this.highscoreConfig.previousPickerButtonStyleDisabled,
		                                                 this.highscoreConfig.nextPickerButtonStyleDisabled);
		this.difficultyPicker.SetPickedOptionCallback(this.RefreshHighscores);
	}

	/// <summary>
	/// Lets a caller preselect a board. Both values are matched against option strings, so mission
	/// must be one of the mission names or "SCORE".
	/// </summary>
	public void SetMissionAndDifficulty(string mission, Difficulty diff)
	{
		this.missionPicker.SelectOption(mission);
		this.difficultyPicker.SelectOption(diff.ToString());
	}

	void RefreshHighscores()
	{
		// The difficulty goes to the plugin as its integer enum value. The last flag is the
		// inverse of the find-my-score toggle.
		Persistent.GetPlatformPlugin().RequestLeaderboard(this.missionPicker.GetValue(), (int) DifficultyStringToDifficulty(this.difficultyPicker.GetValue()), !this.showLocalScore);
	}

	void DrawPickers()
	{
		// The rank and score labels below show lb.myPosition and lb.myScore in every state,
		// including while loading.
		var lb = Persistent.GetPlatformPlugin().GetLeaderboard();

		// Mission picker
		SGUI.Label(this.highscoreConfig.missionPickerLabelRect, Language.Get("MENU_MISSION_SETUP_MISSION_SELECTION"), this.highscoreConfig.pickerLabelsStyle);
		this.missionPicker.Draw(this.highscoreConfig.missionPickerRect,
		                        this.highscoreConfig.previousPickerButtonRect,
		                        this.highscoreConfig.nextPickerButtonRect,
		                        this.highscoreConfig.pickerStyle);

		// Difficulty picker
		SGUI.Label(this.highscoreConfig.difficultyPickerLabelRect, Language.Get("MENU_MISSION_SETUP_THREAT_LEVEL"), this.highscoreConfig.pickerLabelsStyle);
		this.difficultyPicker.Draw(this.highscoreConfig.difficultyPickerRect,
		                           this.highscoreConfig.previousPickerButtonRect,
		                           this.highscoreConfig.nextPickerButtonRect,
		                           this.highscoreConfig.pickerStyle);

		// Your rank
		SGUI.Label(this.highscoreConfig.yourRankLabelRect, Language.Get("MENU_HIGHSCORE_YOUR_RANK"), this.highscoreConfig.pickerLabelsStyle);
		SGUI.Label(this.highscoreConfig.yourRankRect, Utils.NumberToString(lb.myPosition), this.highscoreConfig.yourHighScoreStyle);

		// Your high score
		SGUI.Label(this.highscoreConfig.yourHighscoreLabelRect, Language.Get("MENU_HIGHSCORE_YOUR_HIGHSCORE"), this.highscoreConfig.pickerLabelsStyle);
		SGUI.Label(this.highscoreConfig.yourHighscoreRect, Utils.NumberToString(lb.myScore), this.highscoreConfig.yourHighScoreStyle);

		// Find my score checkbox
		SGUI.Label(this.highscoreConfig.localScoreLabelRect, Language.Get("MENU_HIGHSCORE_LOCAL_SCORE"), this.highscoreConfig.pickerLabelsStyle);
		var newShowLocal = SGUI.Toggle(this.highscoreConfig.localScoreToggleRect, this.showLocalScore, Language.Get("MENU_HIGHSCORE_FIND_MY_SCORE"), this.highscoreConfig.toggleStyle);
		// A request is sent only when the toggle actually changes, not on every GUI pass.
		if(newShowLocal != this.showLocalScore)
		{
			this.showLocalScore = newShowLocal;
			this.RefreshHighscores();
		}
	}

	void DrawHighscores()
	{
		// Info box
		GUI.Box(this.highscoreConfig.highscoreRect, string.Empty, this.highscoreConfig.boxStyle);

		var lb = Persistent.GetPlatformPlugin().GetLeaderboard();
		// A missing board and each loading state all show the same retrieving message. A state
		// matching none of the listed constants draws only the empty box.
		if(lb == null || lb.state == PlatformPlugin.LBS_INIT || lb.state == PlatformPlugin.LBS_LOADING_BOARD || lb.state == PlatformPlugin.LBS_LOADING_ENTRIES || lb.state == PlatformPlugin.LBS_LOADING_POSITION)
		{
			SGUI.Label(this.highscoreConfig.highscoreInfoRect, Language.Get("MENU_HIGHSCORE_RETRIEVING_DATA"), this.highscoreConfig.highscoreLabelStyle);
		}
		else if(lb.state == PlatformPlugin.LBS_ERROR)
		{
			SGUI.Label(this.highscoreConfig.highscoreInfoRect, Language.Get("MENU_HIGHSCORE_ERROR_LOADING_DATA"), this.highscoreConfig.highscoreLabelStyle);
		}
		else if(lb.state == PlatformPlugin.LBS_DONE)
		{
			// The row and column rects from config are relative to highscoreRect. They are copied
			// into locals and shifted here so the config itself is not changed.
			var bgRowRect = this.highscoreConfig.rowRect;
			var column1Rect = this.highscoreConfig.column1Rect;
			var column2Rect = this.highscoreConfig.column2Rect;
			var column3Rect = this.highscoreConfig.column3Rect;

			var xOffset = this.highscoreConfig.highscoreRect.x;

			bgRowRect.x += xOffset;
			column1Rect.x += xOffset;
			column2Rect.x += xOffset;
			column3Rect.x += xOffset;

			// The first row starts at highscoreRect.y + rowRect.y, and each row moves down by
			// rowRect.height. For example, 100 + 20 with height 30 puts rows at 120, 150 and 180.
			var yOffset = this.highscoreConfig.highscoreRect.y + bgRowRect.y;

			// The no-score message appears only in find-my-score mode with an empty entry list. In
			// the other mode an empty list just leaves the box blank.
			if(this.showLocalScore && lb.entries.Length == 0)
				SGUI.Label(this.highscoreConfig.highscoreInfoRect, Language.Get("MENU_HIGHSCORE_NO_SCORE"), this.highscoreConfig.highscoreLabelStyle);

			for(int i = 0; i < lb.entries.Length; i++)
			{
				column1Rect.y = column2Rect.y = column3Rect.y = bgRowRect.y = yOffset;
				var entry = lb.entries[i];

				// Rows 0, 2, 4… get the alternate texture, which produces the striped background.
				if(i % 2 == 0)
					GUI.DrawTexture(bgRowRect, this.highscoreConfig.alternateRowTexture);

				// position
				var positionColor = this.highscoreConfig.column1Style.normal.textColor;
				// name
				var nameColor = this.highscoreConfig.column2Style.normal.textColor;
				// score
				var scoreColor = this.highscoreConfig.column3Style.normal.textColor;

				// The player's own row is found by matching its position with lb.myPosition and is
				// drawn in green. The three column styles are shared config objects, so they are
				// changed only for this row.
				if(entry.position == lb.myPosition)
				{
					this.highscoreConfig.column1Style.normal.textColor = Color.green;
					this.highscoreConfig.column2Style.normal.textColor = Color.green;
					this.highscoreConfig.column3Style.normal.textColor = Color.green;
				}

				SGUI.Label(column1Rect, Utils.NumberToString(entry.position) + ".", this.highscoreConfig.column1Style);
				GUI.Label(column2Rect, entry.name, this.highscoreConfig.column2Style);
				SGUI.Label(column3Rect, Utils.NumberToString(entry.score), this.highscoreConfig.column3Style);

				// The saved colours are restored straight away. Otherwise every later row, and
				// later frames, would stay green.
				if(entry.position == lb.myPosition)
				{
					this.highscoreConfig.column1Style.normal.textColor = positionColor;
					this.highscoreConfig.column2Style.normal.textColor = nameColor;
					this.highscoreConfig.column3Style.normal.textColor = scoreColor;
				}

				yOffset += bgRowRect.height;
			}
		}
	}

	void DrawButtons()
	{
		if(SGUI.Button(this.highscoreConfig.backButtonRect, Language.Get("MENU_BACK"), this.GetButtonStyle()))
		{
			this.isDone = true;
			this.PlaySelectSound();
		}
	}

	/// <summary>
	/// Draws in back-to-front order: the background stripes from this menu's config, the shared
	/// header parts, pickers, board, tooltip, and the back button. UpdateMouseOver comes last.
	/// </summary>
	override public void Draw ()
	{
		this.backgroundStripePositions = this.highscoreConfig.backgroundStripePositions;
		this.DrawBackground();
		this.DrawTitle();
		this.DrawXPAndLevel();
		this.DrawBloodMoney();

		this.DrawPickers();
		this.DrawHighscores();

		this.DrawTooltip();

		this.DrawButtons();
		this.UpdateMouseOver();
	}
}

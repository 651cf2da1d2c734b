/*
 * Mission setup menu. Init checks the mission descriptors and builds pickers for mission (Steam
 * only), threat level and duration from them, the user data and the global settings. Mission
 * unlocks follow the highest finished mission, threat levels the player's level, and the duration
 * options follow the selected mission's endless and duration settings. The settings panel shows
 * cost and reward for the current choice; Play stores the game options and asks the network client
 * to start the game, then marks the menu done with hasStartedGame set.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MissionSetupMenu : MissionBaseMenu
{
	// a MissionDescriptors.durationOptions entry with this string is the endless mode
	public static string DURATION_ENDLESS = "ENDLESS";

	public MissionMenuConfigScript missionMenuConfigScript;
	private MissionSetupConfig missionSetupConfig;

	/// <summary>
	/// missionPicker stays null off Steam, and the first mission descriptor is used then.
	/// </summary>
	private MissionDescriptors missionDescriptors;
	private HorizontalTextPicker missionPicker = null;
	private HorizontalTextPicker threatLevelPicker = null;
	private HorizontalTextPicker durationPicker = null;

	/// <summary>
	/// Read through HasStartedGame to tell a started game from Back, since both set isDone.
	/// </summary>
	private bool hasStartedGame = false;

	public override void Init()
	{
		base.Init();

		if (!missionMenuConfigScript)
			throw new Exception("Please assign a missionMenuConfigScript!");
		missionSetupConfig = missionMenuConfigScript.config;
		if (!missionSetupConfig.officer)
			throw new Exception("Please add an officer!");

		missionDescriptors = Persistent.GetMissionDescriptors();
		if (!missionDescriptors)
			throw new Exception("Please assign missionDescriptors!");
		if (missionDescriptors.missionDescriptors == null || missionDescriptors.missionDescriptors.Length == 0)
			throw new Exception("Please add a missionDescriptor!");
		foreach (MissionDescriptor md in missionDescriptors.missionDescriptors)
			if (!md.menuTexture)
				throw new Exception("Please assign menuTexture in missionDescriptor " + md.name);
		// Exactly four options, one per difficulty; levelUnlockDifficulty and completionBonus are
		// indexed by the same picker index.
		if (missionDescriptors.threatLevelOptions == null || missionDescriptors.threatLevelOptions.Length != 4)
			throw new Exception("Please add a threatLevelOption for each difficulty!");
		if (missionDescriptors.durationOptions == null || missionDescriptors.durationOptions.Length == 0)
			throw new Exception("Please add durationOptions!");

		hasStartedGame = false;
		BuildPickers();

		title = Language.Get("MENU_MISSION_SETUP_TITLE");
	}

	public override void Reset()
	{
		base.Reset();
		hasStartedGame = false;
		missionPicker = null;
		threatLevelPicker = null;
		durationPicker = null;
	}

	public bool HasStartedGame()
	{
		return hasStartedGame;
	}

	public MissionDescriptor GetSelectedMissionDescriptor()
	{
		// Picker options are built in descriptor order, so the picker index is the descriptor
		// index.
		if (missionPicker != null)
			return missionDescriptors.missionDescriptors[missionPicker.GetCurrentIndex()];
		return missionDescriptors.missionDescriptors[0];
	}

	void BuildPickers()
	{
		UserData userData = UserData.GetInstance();
		MissionSetupConfig cfg = missionSetupConfig;

		// missions: Steam only; each one unlocks when the one before it was won
		missionPicker = null;
		if (Persistent.GetPlatform().IsSteam())
		{
			MissionDescriptor[] mds = missionDescriptors.missionDescriptors;
			var options = new UnityScript.Lang.Array();
			int selectedMission = 0;
			for (int i = 0; i < mds.Length; i++)
			{
				TextPickerOption option = new TextPickerOption();
				option.@string = mds[i].name;
				option.stringTranslationPrefix = "MENU_MISSION_SETUP_MISSION_";
				option.color = Color.white;
				// Mission i unlocks when mission i-1's order is at most the highest finished: with
				// orders 1 to 4 and highest 2, the first three are enabled.
				option.enabled = (i == 0) || (mds[i - 1].order <= userData.highest_mission_finished);
				// The last played mission is preselected when it is enabled; otherwise the first.
				if (option.enabled && mds[i].order == userData.last_mission_played)
					selectedMission = i;
				options.Add(option);
			}
			missionPicker = new HorizontalTextPicker((TextPickerOption[])options.ToBuiltin(typeof(TextPickerOption)), selectedMission,
				cfg.previousPickerButtonStyle, cfg.nextPickerButtonStyle, cfg.previousPickerButtonStyleDisabled, cfg.nextPickerButtonStyleDisabled);
			missionPicker.SetPickedOptionCallback(HandlePickedMission);
		}

		// threat levels: option i is difficulty i, unlocked by the player's level
		TextPickerOption[] threatLevelOptions = missionDescriptors.threatLevelOptions;
		int[] levelUnlockDifficulty = GameplaySettings.GetGlobals().levelUnlockDifficulty;
		int lowestLockedLevel = -1;
		for (int i = 0; i < threatLevelOptions.Length; i++)
		{
			// Writes enabled into the descriptor's shared options, which keep it until the next
			// build.
			threatLevelOptions[i].enabled = userData.level >= levelUnlockDifficulty[i];
			// Keeps the lowest unlock level among locked options: levels 0, 5, 10 and 20 at player
			// level 7 lock 10 and 20, giving 10.
			if (!threatLevelOptions[i].enabled && (lowestLockedLevel == -1 || levelUnlockDifficulty[i] < lowestLockedLevel))
				lowestLockedLevel = levelUnlockDifficulty[i];
		}
		int selectedThreatLevel = 0;
		// The last difficulty is reused only when it is in range and enabled; otherwise 0.
		if (userData.last_difficulty_played >= 0 && userData.last_difficulty_played < threatLevelOptions.Length && threatLevelOptions[userData.last_difficulty_played].enabled)
			selectedThreatLevel = userData.last_difficulty_played;
		threatLevelPicker = new HorizontalTextPicker(threatLevelOptions, selectedThreatLevel,
			cfg.previousPickerButtonStyle, cfg.nextPickerButtonStyle, cfg.previousPickerButtonStyleDisabled, cfg.nextPickerButtonStyleDisabled);

		if (lowestLockedLevel > -1)
		{
			Hashtable hashtable = new Hashtable();
			hashtable["LEVEL"] = lowestLockedLevel;
			tooltip = Utils.SubstituteVariables(Language.Get("MENU_MISSION_SETUP_TOOLTIP_MORE_AVAILABLE"), hashtable);
		}
		else
			tooltip = Language.Get("MENU_MISSION_SETUP_TOOLTIP_UNLOCKED_EVERYTHING");

		// durations
		durationPicker = new HorizontalTextPicker(missionDescriptors.durationOptions, missionDescriptors.defaultSelectedDurationOption,
			cfg.previousPickerButtonStyle, cfg.nextPickerButtonStyle, cfg.previousPickerButtonStyleDisabled, cfg.nextPickerButtonStyleDisabled);
		// Must come after creating durationPicker, which it reads and updates.
		UpdateDurationOptions();
	}

	void HandlePickedMission(string missionName)
	{
		// Another mission can change endless support and whether the duration may be chosen.
		UpdateDurationOptions();
	}

	// endless only where the mission supports it; the default duration where it can't be chosen
	void UpdateDurationOptions()
	{
		MissionDescriptor md = GetSelectedMissionDescriptor();
		foreach (TextPickerOption option in missionDescriptors.durationOptions)
			if (option.@string == DURATION_ENDLESS)
				option.enabled = md.supportsEndless;

		// Falls back to the default option when the mission fixes the duration or the current
		// option, such as endless, just became disabled.
		if (!md.canChooseDuration || !durationPicker.IsCurrentValueEnabled())
			durationPicker.SelectOption(missionDescriptors.durationOptions[missionDescriptors.defaultSelectedDurationOption].@string);
	}

	bool IsEndless()
	{
		return durationPicker.GetValue() == DURATION_ENDLESS;
	}

	int GetMinutes()
	{
		// Endless counts as 0 minutes; any other option string is parsed as whole minutes, such as
		// "15".
		return IsEndless() ? 0 : Utils.ParseInt(durationPicker.GetValue());
	}

	int GetCost()
	{
		// A price of 100 per minute for 15 minutes costs 1500; endless costs 0.
		return GameplaySettings.GetGlobals().priceOfWarPerMinute * GetMinutes();
	}

	int GetReward()
	{
		// The bonus per minute depends on the threat level; endless rewards 0.
		return GameplaySettings.GetGlobals().completionBonus[threatLevelPicker.GetCurrentIndex()] * GetMinutes();
	}

	bool CanPlay()
	{
		// Play needs the MENU state and every shown picker on an enabled option.
		return GameState.GetState() == GameState.MENU
			&& (missionPicker == null || missionPicker.IsCurrentValueEnabled())
			&& threatLevelPicker.IsCurrentValueEnabled()
			&& durationPicker.IsCurrentValueEnabled();
	}

	void StartGame()
	{
		MissionDescriptor md = GetSelectedMissionDescriptor();

		// the options must be set before StartGame reads them
		GameOptions gameOptions = new GameOptions();
		// The options are stored before the network start call, which reads them.
		gameOptions.gameID = md.name;
		gameOptions.gameSceneName = md.gameSceneName;
		gameOptions.endlessMode = IsEndless();
		Persistent.SetGameOptions(gameOptions);

		// Sends difficulty index, minutes and the mission's order, not its array index.
		Persistent.GetNWC().StartGame(threatLevelPicker.GetCurrentIndex(), GetMinutes(), md.order);

		// MainMenu shows the story and plays the start sound
		hasStartedGame = true;
		// The caller sees hasStartedGame with isDone to tell starting from going back.
		isDone = true;
	}

	/// <summary>
	/// Rect is a struct, so the caller's rect stays unchanged.
	/// </summary>
	static Rect OffsetY(Rect rect, float offsetY)
	{
		rect.y += offsetY;
		return rect;
	}

	void DrawMission()
	{
		MissionDescriptor md = GetSelectedMissionDescriptor();
		GUI.DrawTexture(missionSetupConfig.missionPictureRect, md.menuTexture);
		GUI.DrawTexture(missionSetupConfig.officerRect, missionSetupConfig.officer);
		// menuDescription is a translation key.
		SGUI.Label(missionSetupConfig.missionBriefingRect, Language.Get(md.menuDescription), missionSetupConfig.missionBriefingStyle);
	}

	void DrawSettings()
	{
		MissionSetupConfig cfg = missionSetupConfig;
		float offsetY = 0;

		// on Steam the mission picker takes the first row and moves the others down
		if (missionPicker != null)
		{
			// The mission picker reuses the threat level rects for the first row.
			SGUI.Label(cfg.threatLevelLabelRect, Language.Get("MENU_MISSION_SETUP_MISSION_SELECTION"), cfg.settingsLabelStyle);
			missionPicker.Draw(cfg.threatLevelRect, cfg.previousPickerButtonRect, cfg.nextPickerButtonRect, cfg.threatLevelStyle);
			// Every later row moves down by this amount.
			offsetY = cfg.steamOffsetY;
		}

		SGUI.Label(OffsetY(cfg.threatLevelLabelRect, offsetY), Language.Get("MENU_MISSION_SETUP_THREAT_LEVEL"), cfg.settingsLabelStyle);
		threatLevelPicker.Draw(OffsetY(cfg.threatLevelRect, offsetY), cfg.previousPickerButtonRect, cfg.nextPickerButtonRect, cfg.threatLevelStyle);

		SGUI.Label(OffsetY(cfg.durationLabelRect, offsetY), Language.Get("MENU_MISSION_SETUP_DURATION"), cfg.settingsLabelStyle);
		bool wasEnabled = GUI.enabled;
		// A fixed duration is shown disabled, already set to the default by UpdateDurationOptions.
		if (!GetSelectedMissionDescriptor().canChooseDuration)
			GUI.enabled = false;
		durationPicker.Draw(OffsetY(cfg.durationRect, offsetY), cfg.previousPickerButtonRect, cfg.nextPickerButtonRect, cfg.durationStyle);
		GUI.enabled = wasEnabled;

		SGUI.Label(OffsetY(cfg.costLabelRect, offsetY), Language.Get("MENU_MISSION_SETUP_COST"), cfg.settingsLabelStyle);
		SGUI.Label(OffsetY(cfg.costRect, offsetY), Utils.MoneyToString(GetCost()), cfg.costStyle);

		SGUI.Label(OffsetY(cfg.missionRewardLabelRect, offsetY), Language.Get("MENU_MISSION_SETUP_MISSION_REWARD"), cfg.settingsLabelStyle);
		SGUI.Label(OffsetY(cfg.missionRewardRect, offsetY), Utils.MoneyToString(GetReward()), cfg.missionRewardStyle);
	}

	void DrawButtons()
	{
		if (SGUI.Button(missionSetupConfig.backButtonRect, Language.Get("MENU_MISSION_SETUP_BUTTON_BACK"), GetButtonStyle()))
		{
			isDone = true;
			PlaySelectSound();
		}

		bool wasEnabled = GUI.enabled;
		// Play is clickable only when CanPlay holds.
		if (!CanPlay())
			GUI.enabled = false;
		if (SGUI.Button(missionSetupConfig.playButtonRect, Language.Get("MENU_MISSION_SETUP_BUTTON_PLAY"), GetButtonStyle()))
			StartGame();
		GUI.enabled = wasEnabled;
	}

	public override void Draw()
	{
		// Same back-to-front order as the other menus, without a popup layer.
		backgroundStripePositions = missionSetupConfig.backgroundStripePositions;

		// draw in the right order
		DrawCreditsPopup();

		DrawBackground();
		DrawTitle();

		DrawMission();
		DrawSettings();
		DrawTooltip();
		DrawButtons();

		DrawXPAndLevel();
		DrawBloodMoney();

		// we need to update when we drawn since the drawing can (and does) update states
		UpdateMouseOver();
	}
}

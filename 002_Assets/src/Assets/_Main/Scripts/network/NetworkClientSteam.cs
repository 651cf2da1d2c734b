/*
 * Implements the client actions against a local UserDataDatabase: most actions call the matching
 * database method and feed the returned text through ParseSettings, so field writes and follow-up
 * events go through the base-class pipeline. Start creates the database, so it must run before any
 * action that uses db. GetSettings loads the bundled settings asset and then the stored user data,
 * and moves the game state to the menu. Platform plugin calls handle the campaign achievement,
 * leaderboard uploads and the kills stat.
 */
using System;
using System.Collections;
using UnityEngine;


[System.Serializable]
	
public class NetworkClientSteam : NetworkClient 
{
	static string urlBase;

	
	public TextAsset settingsData;
	
	private UserDataDatabase db;
	

	/// <summary>
	/// These hide the base fields of the same name; ParseSettings and ParseEvent in the base class
	/// read the base values, not these.
	/// </summary>
	public static string EVENT_ID = "event";
	public static string POPUP_ID = "popup";

	public override void Start () 
	{
		base.Start();
		
		db = new UserDataDatabase();

		db.InitLanguage();
		GameState.SetState(GameState.UNINITIALIZED, GameState.INITIALIZED);
	}

	public override void Login() 
	{
		GameState.SetState(GameState.INITIALIZED_2, GameState.LOGGEDIN_OS);
	}
	public override void GetSettings()
	{
		// A missing settings asset raises a panic event instead of loading anything.
		if (!settingsData)
		{
			ParseEvent("event;panic;error reading settings file");	
		}
		else
		{
			// Settings are parsed before user data, so a field set by both ends with the user-data
			// value.
			ParseSettings(settingsData.text);
			ParseSettings(GetUserData());
			GameState.SetState(GameState.LOGGEDIN_OS, GameState.MENU);
		}
	}
	
	private string GetUserData()
	{
		// Init runs on every call, before all data is read.
		db.Init();
		return db.GetAllData();
	}

	public override void RequestSupplies()
	{
		ParseSettings(db.RequestSupplies());
	}

	public override void RefreshMoney()
	{
	}

	public override void BuyWeapon(string weaponId)
	{
		ParseSettings(db.BuyWeapon(weaponId));
	}
	public override void EquipWeapon(string weaponId)
	{
		ParseSettings(db.EquipWeapon(weaponId));
	}

	public override void StartGame(int difficulty, int minutes, int missionID)
	{
		// The base call sets the play time and difficulty in Persistent before the database result
		// is parsed.
		base.StartGame(difficulty,minutes,missionID);
		ParseSettings(db.StartGame(difficulty, minutes, missionID));
	}

	public override void BuyAmmo(string weaponId, int ammo)
	{
		ParseSettings(db.BuyAmmo(weaponId, ammo));
	}

	public override void BuyOutfit(OutfitType type, string outfitId)
	{
		ParseSettings(db.BuyOutfit(type, outfitId));
	}

	public override void EquipOutfit(OutfitType type, string outfitId)
	{
		ParseSettings(db.EquipOutfit(type, outfitId));
	}

	public override void UnequipOutfit(OutfitType type, string outfitId)
	{
		ParseSettings(db.UnequipOutfit(type, outfitId));
	}

	public override void ClickedPopupButton(string popupId)
	{
		db.MarkPopupSeen(popupId);
	}

	public override void ApplyScore(int gameID, int killsExploder, WeaponKills[] weaponKills)
	{
		ParseSettings(db.ApplyScore(gameID, killsExploder, weaponKills));
	}
	
	public override void ApplyScoreAndStopGame(int gameID, int killsExploder, WeaponKills[] weaponKills, bool won, TotalScore totalScore, int missionID)
	{
		// The score is applied before the game is stopped.
		ApplyScore(gameID, killsExploder, weaponKills);	
		StopGame(gameID, won, totalScore, missionID);
	}

	/// <summary>
	/// Flushes dirty weapon ammo to the database before applying the stop result. Once
	/// highest_mission_finished reaches the last campaign mission, the achievement unlock is
	/// requested on every stop. The campaign popup is queued again until the database reports it
	/// seen; ClickedPopupButton calls MarkPopupSeen.
	/// </summary>
	public override void StopGame(int gameID, bool won, TotalScore totalScore, int missionID)
	{
		SendWeaponAmmo();
		ParseSettings(db.StopGame(gameID, won, totalScore, missionID));
		if (UserData.GetInstance().highest_mission_finished >= Persistent.GetMissionDescriptors().lastCampaignMission)
			{
				Persistent.GetPlatformPlugin().UnlockAchievement(eAchievement.FINISHED_CAMPAIGN);
				string popupString = "finished_campaign";
				
				if (!db.HasSeenPopup(popupString))
				{
					Hashtable args = new Hashtable();
					args.Add("id", "finished_campaign");
					PopupQueue.GetInstance().AddPopup(Language.Get("FINISHED_CAMPAIGN"), Popup.PU_SHOWOK | Popup.PU_NETWORK, args);
				}
			}
		
	}

	public override void SendWeaponAmmo()
	{
		string swudStrings = GetSwudStrings();
		
		// The database is called only when at least one weapon's ammo changed.
		if (swudStrings.Length > 0)
			ParseSettings(db.SetWeaponsAmmo(swudStrings));
	}

	public override void ConvertHollowPoints(int hollowPoints)
	{
	}

	public override void SetBloodMoney(int bloodMoney)
	{
		ParseSettings(db.SetBloodMoney(bloodMoney));
	}
	public override void SetXP(int xp)
	{
		ParseSettings(db.SetXP(xp));
	}
	public override void SetHollowPoints(int hollowPoints)
	{
		
	}
	
	public override void ResetWeaponUserData()
	{
		ParseSettings(db.ResetWuds());
	}
	public override void ResetOutfitUserData()
	{
		ParseSettings(db.ResetOuds());
	}
	
	public override string GetUserLanguage()
	{
		string langStr = db.GetLanguage();
		
		// An empty stored language falls back to "EN".
		if (langStr == string.Empty)
			langStr = "EN";
		
		return langStr;
	}
	
	public override void ChangeLanguage(string language)
	{
		ParseSettings(db.ChangeLanguage(language));
	}
	
	public override void SendPokeTest()
	{
		// Raises a poke event only when the stored preference is non-zero; ParseEvent then sets
		// isPoker.
		if (PlayerPrefs.GetInt("IAmLame", 0) != 0)
			ParseEvent("event;poke;1");
	}

	public override void ResetAll()
	{
		ParseSettings(db.ResetAll());
	}

	public override void StartHighscore() 
	{
		GameState.SetState(GameState.STARTGAME_GA, GameState.PREGAME_AWAIT_CLICK);
	}

	public override void SubmitHighscore(int score) 
	{
		Persistent.GetPlatformPlugin().UploadScore(Persistent.GetMissionName(), (int)Persistent.difficulty, score);
	}
	
	
	/// <summary>
	/// Adds this game's kills to the platform KILLS stat and skips the update when the stat read
	/// returns -1. An exit end sequence runs Cleanup and returns to the menu, and any other mode
	/// waits for a click.
	/// </summary>
	public override void EndHighscore() 
	{
		FLSystem fl = FLSystem.GetInstance();
		
		int totalKills = Persistent.GetPlatformPlugin().GetStatInt(eStat.KILLS);
		if (totalKills != -1)
		{
			int killsThisGame = ScoreSystem.GetInstance().GetGameKills();
			
			int totalKillsNew = totalKills + killsThisGame;
			
			Persistent.GetPlatformPlugin().SetStatInt(eStat.KILLS, totalKillsNew);
			Persistent.GetPlatformPlugin().StoreStats();
		}
		
		if (fl.GetEndSequenceMode() == FLSystem.ESM_EXIT)
		{
			Persistent.GetNWC().Cleanup();
			
			GameState.SetState(GameState.HS_ENDGAME, GameState.MENU);
		}
		else
		{
			GameState.SetState(GameState.HS_ENDGAME, GameState.HS_WAIT_CLICK);
		}
	}

	public override void RefreshHighScores()
	{

	}
	
	public override bool HasCollectedAllOutfitTypes() {
		return db.HasCollectedAllOutfitTypes();
	}
}

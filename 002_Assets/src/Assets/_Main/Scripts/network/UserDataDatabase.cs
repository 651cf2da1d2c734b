/*
 * Keeps the player's progress in PlayerPrefs and answers each request with text lines. The
 * progress covers money, experience, mission progress, language, seen popups, weapons with their
 * ammo, and outfits. Each public operation checks its rules, changes the fields, calls Save to
 * rewrite every field under the "ud." prefix, and returns newline-separated lines. These take the
 * forms "ud;field;type;value", "wud;weapon;field;type;value" and "event;name". In them, d marks an
 * integer, s a string, b a boolean and a a counted array. InitLanguage and Init load the stored
 * values. The running-game fields are never saved, and ApplyScore and StopGame act only when their
 * ID matches the running game.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class UserDataDatabase
{
	static string PREFIX = "ud.";
	static int START_BLOOD_MONEY = 1000;
	/// <summary>
	/// Upper bound for xp in SetXP.
	/// </summary>
	static int MAX_XP = 4949999;
	/// <summary>
	/// Outfit types below this value are single slots, one entry each in outfitEquipped.
	/// Accessories have no such limit.
	/// </summary>
	static int ACCESSORY = (int)OutfitType.ACCESSORY;

	private int bloodMoney;
	private int xp;
	private int highestMissionFinished;
	private int lastDifficultyPlayed;
	private int lastMissionPlayed;
	private int gameIdCounter;
	private string preferredLanguage = string.Empty;
	private string popupsSeen = string.Empty;
	private ArrayList equipped = new ArrayList();
	private ArrayList collected = new ArrayList();
	private Hashtable ammo = new Hashtable();
	private ArrayList outfitCollected = new ArrayList();
	private ArrayList outfitEquipped = new ArrayList();

	// the running game, in memory only
	private int gameID = -1;
	private int gameDifficulty = 0;
	private int gameLength = 0;
	private bool gameRunning = false;

	public UserDataDatabase()
	{
	}

	public void InitLanguage()
	{
		// Loaded separately from Init. Because Save also writes preferredLanguage, this must run
		// before the first save, or the stored language is overwritten.
		preferredLanguage = PlayerPrefs.GetString(PREFIX + "preferredLanguage", string.Empty);
	}

	public string GetLanguage()
	{
		return preferredLanguage;
	}

	public string ChangeLanguage(string language)
	{
		preferredLanguage = language;
		Save();
		return "ud;preferredLanguage;s;" + language;
	}

	public void Init()
	{
		// With no "created" flag, a new player is made and saved at once. The flag is written by
		// every Save, so this happens only once.
		if (PlayerPrefs.GetInt(PREFIX + "created", 0) == 0)
		{
			NewPlayer();
			Save();
			return;
		}
		bloodMoney = PlayerPrefs.GetInt(PREFIX + "bloodMoney", 0);
		xp = PlayerPrefs.GetInt(PREFIX + "xp", 0);
		highestMissionFinished = PlayerPrefs.GetInt(PREFIX + "highest_mission_finished", -1);
		lastDifficultyPlayed = PlayerPrefs.GetInt(PREFIX + "last_difficulty_played", -1);
		lastMissionPlayed = PlayerPrefs.GetInt(PREFIX + "last_mission_played", -1);
		gameIdCounter = PlayerPrefs.GetInt(PREFIX + "gameIdCounter", 0);
		popupsSeen = PlayerPrefs.GetString(PREFIX + "popups_seen", string.Empty);
		equipped = LoadList("equipped");
		outfitCollected = LoadList("outfitCollected");
		outfitEquipped = LoadList("outfitEquipped");
		// The collected weapons and their ammo come from one "weapons" list of name=ammo entries
		// written by Save. For example, "Pistol=24" adds Pistol with 24 rounds.
		collected.Clear();
		ammo.Clear();
		foreach (string entry in LoadList("weapons"))
		{
			string[] pair = entry.Split('=');
			collected.Add(pair[0]);
			ammo[pair[0]] = Utils.ParseInt(pair[1]);
		}
	}

	public string GetAllData()
	{
		return UserLines() + WeaponLines(false) + OutfitLines(false);
	}

	public string ResetAll()
	{
		// ResetAll sends the uncollected weapons as false, and the free outfits, so that the
		// client overwrites every entry it holds.
		NewPlayer();
		Save();
		return UserLines() + WeaponLines(true) + OutfitLines(true);
	}

	public string ResetWuds()
	{
		ResetWeapons();
		Save();
		return WeaponLines(true);
	}

	public string ResetOuds()
	{
		ResetOutfits();
		Save();
		return OutfitLines(true);
	}

	public string StartGame(int difficulty, int minutes, int missionID)
	{
		// Game IDs keep counting across resets, because NewPlayer leaves gameIdCounter alone.
		gameIdCounter++;
		gameID = gameIdCounter;
		// The clamped difficulty indexes the XP and bonus arrays. lastDifficultyPlayed keeps the
		// value as passed.
		gameDifficulty = Mathf.Clamp(difficulty, 0, (int)Difficulty.EXTREME);
		gameLength = minutes;
		gameRunning = true;
		lastDifficultyPlayed = difficulty;
		lastMissionPlayed = missionID;

		string result = "ud;gameID;d;" + gameID + "\n"
			+ "ud;gameLength;d;" + minutes + "\n"
			+ "ud;last_difficulty_played;d;" + difficulty + "\n"
			+ "ud;last_mission_played;d;" + missionID + "\n";

		// the price of war, never more than the player has: a game is never refused
		int cost = Mathf.Clamp(Globals().priceOfWarPerMinute * minutes, 0, bloodMoney);
		// Example: at 10 per minute for 5 minutes the price is 50, but a player holding 30 pays 30
		// and is left with 0. The money line is sent only when something was paid.
		if (cost > 0)
		{
			bloodMoney -= cost;
			result += "ud;bloodMoney;d;" + bloodMoney + "\n";
		}
		Save();
		return result + "event;startgame";
	}

	public string ApplyScore(int gameID, int killsExploder, WeaponKills[] weaponKills)
	{
		// Scores from a finished or different game are dropped with an empty answer. ApplyScore
		// does not end the game, so it can be called repeatedly.
		if (!gameRunning || gameID != this.gameID)
			return string.Empty;

		int kills = killsExploder;
		foreach (WeaponKills wk in weaponKills)
			kills += wk.killsNormal + wk.killsHeadshot;
		if (kills <= 0)
			return string.Empty;

		GlobalSettings globals = Globals();
		// Example: 3 exploder kills plus one weapon entry with 2 normal and 1 headshot kill gives
		// 6 kills. With an enemyXP of 100 and a multiplier of 1.5, that adds 900 xp.
		return SetXP(xp + Mathf.RoundToInt(kills * globals.enemyXP * globals.enemyXPMultiplier[gameDifficulty]));
	}

	public string StopGame(int gameID, bool won, TotalScore totalScore, int missionID)
	{
		string result = string.Empty;
		if (gameRunning && gameID == this.gameID)
		{
			// the score screen adds the same amount to the client's copy
			int earned = totalScore.totalRoundScore;
			// Example: a round score of 500 with a bonus of 20 per minute over a 10-minute game
			// gives 700. A negative score can lower money, but never below 0.
			if (won)
				earned += Globals().completionBonus[gameDifficulty] * gameLength;
			bloodMoney = Mathf.Max(0, bloodMoney + earned);

			// Only a win on a mission beyond the best so far moves highest_mission_finished.
			if (won && missionID > highestMissionFinished)
			{
				highestMissionFinished = missionID;
				result += "ud;highest_mission_finished;d;" + missionID + "\n";
			}
			// After this, ApplyScore and a repeated StopGame for the same ID are ignored.
			// "event;stopgame" is still returned.
			gameRunning = false;
			Save();
		}
		return result + "event;stopgame";
	}

	public string SetWeaponsAmmo(string swudStrings)
	{
		string result = string.Empty;
		foreach (string line in swudStrings.Split('\n'))
		{
			string[] tokens = line.Split(';');
			// Accepts lines of the form "swud;weapon;ammo;?;value". Any other line is skipped.
			if (tokens.Length < 5 || tokens[0] != "swud" || tokens[2] != "ammo")
				continue;
			string name = tokens[1];
			WeaponDefinition def = GameplaySettings.GetWeaponDef(name, GameplaySettings.WD_PLAYER);
			// Weapons without ammo, unknown weapons and uncollected weapons are left unchanged.
			if (def == null || def.maxAmmo == 0 || !collected.Contains(name))
				continue;
			// Example: with maxAmmo 100, a requested 150 is stored as 100.
			ammo[name] = Mathf.Clamp(Utils.ParseInt(tokens[4]), 0, def.maxAmmo);
			result += "wud;" + name + ";ammo;d;" + ammo[name] + "\n";
		}
		Save();
		return result;
	}

	public string RequestSupplies()
	{
		string weapons = string.Empty;
		int count = 0;
		// Example: equipped A (clip 30) and B (clip 8) give
		// "supplies;2;Toolbox;4;Ammo;4;2;A;30;B;8". With no ammo weapon equipped, only the toolbox
		// entry is sent.
		foreach (string name in equipped)
		{
			WeaponDefinition def = GameplaySettings.GetWeaponDef(name, GameplaySettings.WD_PLAYER);
			if (def == null || def.maxAmmo == 0)
				continue;
			weapons += ";" + name + ";" + def.clipSize;
			count++;
		}
		if (count == 0)
			return "supplies;1;Toolbox;4";
		return "supplies;2;Toolbox;4;Ammo;4;" + count + weapons;
	}

	public string BuyWeapon(string weaponId)
	{
		WeaponDefinition def = GameplaySettings.GetWeaponDef(weaponId, GameplaySettings.WD_PLAYER);
		// Every denial names the weapon in "event;buy_deny;id".
		if (def == null || collected.Contains(weaponId) || !CanBuy(def))
			return "event;buy_deny;" + weaponId;

		bloodMoney -= def.purchaseCost;
		collected.Add(weaponId);
		ammo[weaponId] = StartAmmo(def);
		Save();
		return "ud;bloodMoney;d;" + bloodMoney + "\n"
			+ "wud;" + weaponId + ";ammo;d;" + ammo[weaponId] + "\n"
			+ "wud;" + weaponId + ";collected;b;true";
	}

	public string EquipWeapon(string weaponId)
	{
		WeaponDefinition def = GameplaySettings.GetWeaponDef(weaponId, GameplaySettings.WD_PLAYER);
		if (def != null && collected.Contains(weaponId) && !equipped.Contains(weaponId))
		{
			// one weapon of each type: it takes the place of the one it replaces
			int index = equipped.Count;
			// The loop keeps the last equipped weapon of the same type. Example: [pistolA, rifleA]
			// with pistolB of the pistol type becomes [pistolB, rifleA].
			for (int i = 0; i < equipped.Count; i++)
			{
				WeaponDefinition other = GameplaySettings.GetWeaponDef((string)equipped[i], GameplaySettings.WD_PLAYER);
				if (other != null && other.type == def.type)
					index = i;
			}
			if (index < equipped.Count)
				equipped[index] = weaponId;
			else
				equipped.Add(weaponId);
			Save();
		}
		// The equipped list is returned even when nothing changed.
		return ArrayLine("ud;equipped", equipped);
	}

	public string BuyAmmo(string weaponId, int amount)
	{
		WeaponDefinition def = GameplaySettings.GetWeaponDef(weaponId, GameplaySettings.WD_PLAYER);
		// Example: with maxAmmo 100 and 90 held, buying 20 is refused, because the total may not
		// exceed the maximum.
		if (def == null || !collected.Contains(weaponId) || def.maxAmmo == 0 || amount <= 0
			|| (int)ammo[weaponId] + amount > def.maxAmmo || bloodMoney < def.purchaseCostAmmo * amount)
			return "event;buy_deny;" + weaponId;

		bloodMoney -= def.purchaseCostAmmo * amount;
		ammo[weaponId] = (int)ammo[weaponId] + amount;
		Save();
		return "ud;bloodMoney;d;" + bloodMoney + "\n"
			+ "wud;" + weaponId + ";ammo;d;" + ammo[weaponId];
	}

	public string BuyOutfit(OutfitType type, string outfitId)
	{
		OutfitDefinition def = FindOutfit((int)type, outfitId);
		// IsOutfitCollected counts free outfits as owned, so a free outfit is always refused here.
		if (def == null || IsOutfitCollected(def) || !CanBuy(def))
			return "event;buy_deny;" + outfitId;

		bloodMoney -= def.purchaseCost;
		outfitCollected.Add(OutfitUID((int)type, outfitId));
		Save();
		return "ud;bloodMoney;d;" + bloodMoney + "\n"
			+ ArrayLine("ud;outfitCollected", outfitCollected);
	}

	public string EquipOutfit(OutfitType type, string outfitId)
	{
		OutfitDefinition def = FindOutfit((int)type, outfitId);
		string uid = OutfitUID((int)type, outfitId);
		// Slot types write straight to index type. This relies on outfitEquipped holding one entry
		// per slot in type order, as ResetOutfits builds it.
		if (def != null && IsOutfitCollected(def))
		{
			// skin, outfit and helmet have one slot each; accessories follow them
			if ((int)type < ACCESSORY)
				outfitEquipped[(int)type] = uid;
			else if (!outfitEquipped.Contains(uid))
				outfitEquipped.Add(uid);
			Save();
		}
		return ArrayLine("ud;outfitEquipped", outfitEquipped);
	}

	public string UnequipOutfit(OutfitType type, string outfitId)
	{
		string uid = OutfitUID((int)type, outfitId);
		// Only accessories can be taken off. Slot types keep their entry, and are changed only by
		// equipping another.
		if ((int)type == ACCESSORY && outfitEquipped.Contains(uid))
		{
			outfitEquipped.Remove(uid);
			Save();
		}
		return ArrayLine("ud;outfitEquipped", outfitEquipped);
	}

	public bool HasCollectedAllOutfitTypes()
	{
		// Only bought outfits count, since free ones are never stored in outfitCollected. Every
		// type from 0 to ACCESSORY inclusive needs one entry with the "type:" prefix.
		for (int t = 0; t <= ACCESSORY; t++)
		{
			bool found = false;
			foreach (string uid in outfitCollected)
				if (uid.StartsWith(t + ":"))
					found = true;
			if (!found)
				return false;
		}
		return true;
	}

	public void MarkPopupSeen(string popupId)
	{
		if (HasSeenPopup(popupId))
			return;
		// The ids are stored as one comma-separated string. The comma is added only between
		// entries, and a repeat id is never added.
		popupsSeen += ((popupsSeen.Length > 0) ? "," : string.Empty) + popupId;
		Save();
	}

	public bool HasSeenPopup(string popupId)
	{
		return Array.IndexOf(popupsSeen.Split(','), popupId) >= 0;
	}

	public string SetBloodMoney(int amount)
	{
		// Money is never stored below 0.
		bloodMoney = Mathf.Max(0, amount);
		Save();
		return "ud;bloodMoney;d;" + bloodMoney;
	}

	public string SetXP(int amount)
	{
		xp = Mathf.Clamp(amount, 0, MAX_XP);
		Save();
		// Level and rank are sent with the xp, because both derive from it.
		int level = Level();
		return "ud;level;d;" + level + "\n"
			+ "ud;rank;s;" + LevelXPCalc.LevelToRank(level) + "\n"
			+ "ud;experience_points;d;" + xp;
	}

	// ---- state

	private void NewPlayer()
	{
		// The counter and the preferred language are not reset.
		bloodMoney = START_BLOOD_MONEY;
		xp = 0;
		highestMissionFinished = -1;
		lastDifficultyPlayed = -1;
		lastMissionPlayed = -1;
		popupsSeen = string.Empty;
		ResetWeapons();
		ResetOutfits();
	}

	// the free weapons, the first of each type equipped
	private void ResetWeapons()
	{
		collected.Clear();
		ammo.Clear();
		equipped.Clear();
		// Definitions are read in their order. For each type, the first free weapon is the one
		// equipped.
		ArrayList types = new ArrayList();
		foreach (WeaponDefinition def in GameplaySettings.GetWeapons(GameplaySettings.WD_PLAYER))
		{
			if (!IsFree(def))
				continue;
			collected.Add(def.GetName());
			ammo[def.GetName()] = StartAmmo(def);
			if (!types.Contains(def.type))
			{
				types.Add(def.type);
				equipped.Add(def.GetName());
			}
		}
	}

	// the first free skin, outfit and helmet
	private void ResetOutfits()
	{
		outfitCollected.Clear();
		outfitEquipped.Clear();
		// Only the slot types below ACCESSORY are filled. A type with no free outfit adds no
		// entry.
		for (int t = 0; t < ACCESSORY; t++)
		{
			foreach (OutfitDefinition def in GameplaySettings.GetOutfits())
			{
				if (def.type == t && IsFree(def))
				{
					outfitEquipped.Add(OutfitUID(t, def.GetName()));
					break;
				}
			}
		}
	}

	private void Save()
	{
		// The "created" flag is read by Init to tell a saved player from a new one.
		PlayerPrefs.SetInt(PREFIX + "created", 1);
		PlayerPrefs.SetInt(PREFIX + "bloodMoney", bloodMoney);
		PlayerPrefs.SetInt(PREFIX + "xp", xp);
		PlayerPrefs.SetInt(PREFIX + "highest_mission_finished", highestMissionFinished);
		PlayerPrefs.SetInt(PREFIX + "last_difficulty_played", lastDifficultyPlayed);
		PlayerPrefs.SetInt(PREFIX + "last_mission_played", lastMissionPlayed);
		PlayerPrefs.SetInt(PREFIX + "gameIdCounter", gameIdCounter);
		PlayerPrefs.SetString(PREFIX + "preferredLanguage", preferredLanguage);
		PlayerPrefs.SetString(PREFIX + "popups_seen", popupsSeen);
		PlayerPrefs.SetString(PREFIX + "equipped", Join(equipped));
		PlayerPrefs.SetString(PREFIX + "outfitCollected", Join(outfitCollected));
		PlayerPrefs.SetString(PREFIX + "outfitEquipped", Join(outfitEquipped));
		// Weapons and ammo are saved as name=ammo pairs, matching what Init splits on '='.
		ArrayList weapons = new ArrayList();
		foreach (string name in collected)
			weapons.Add(name + "=" + ammo[name]);
		PlayerPrefs.SetString(PREFIX + "weapons", Join(weapons));
		PlayerPrefs.Save();
	}

	private ArrayList LoadList(string key)
	{
		ArrayList list = new ArrayList();
		// Empty entries are skipped, so an empty stored string gives an empty list rather than one
		// blank entry.
		foreach (string s in PlayerPrefs.GetString(PREFIX + key, string.Empty).Split(','))
			if (s.Length > 0)
				list.Add(s);
		return list;
	}

	// ---- answers

	private string UserLines()
	{
		int level = Level();
		return "ud;bloodMoney;d;" + bloodMoney + "\n"
			+ "ud;level;d;" + level + "\n"
			+ "ud;rank;s;" + LevelXPCalc.LevelToRank(level) + "\n"
			+ "ud;experience_points;d;" + xp + "\n"
			+ "ud;hollow_points;d;0\n"
			+ "ud;highest_mission_finished;d;" + highestMissionFinished + "\n"
			+ "ud;last_difficulty_played;d;" + lastDifficultyPlayed + "\n"
			+ "ud;last_mission_played;d;" + lastMissionPlayed + "\n"
			+ "ud;preferredLanguage;s;" + preferredLanguage + "\n"
			+ "ud;popups_seen;s;" + popupsSeen + "\n";
	}

	// the collected weapons; with all, the others too as not collected (the client keeps every entry it has seen)
	private string WeaponLines(bool all)
	{
		string result = string.Empty;
		foreach (WeaponDefinition def in GameplaySettings.GetWeapons(GameplaySettings.WD_PLAYER))
		{
			string name = def.GetName();
			if (collected.Contains(name))
				result += "wud;" + name + ";ammo;d;" + ammo[name] + "\n" + "wud;" + name + ";collected;b;true\n";
			else if (all)
				result += "wud;" + name + ";collected;b;false\n" + "wud;" + name + ";ammo;d;0\n";
		}
		return result + ArrayLine("ud;equipped", equipped) + "\n";
	}

	// an empty list can't be sent, so a reset sends the free items, which count as collected anyway
	private string OutfitLines(bool reset)
	{
		// Returns the lines for the collected and equipped outfits.
		ArrayList sent = outfitCollected;
		if (reset && sent.Count == 0)
		{
			sent = new ArrayList();
			foreach (OutfitDefinition def in GameplaySettings.GetOutfits())
				if (IsFree(def))
					sent.Add(OutfitUID(def.type, def.GetName()));
		}
		string result = string.Empty;
		if (sent.Count > 0)
			result += ArrayLine("ud;outfitCollected", sent) + "\n";
		return result + ArrayLine("ud;outfitEquipped", outfitEquipped);
	}

	private static string ArrayLine(string field, ArrayList values)
	{
		// Example: ("ud;equipped", [A, B]) gives "ud;equipped;a;2;s;A;B".
		string result = field + ";a;" + values.Count + ";s";
		foreach (string v in values)
			result += ";" + v;
		return result;
	}

	// ---- rules

	private int Level()
	{
		// Whatever XPToLevel returns, the level is kept between 1 and 99.
		return Mathf.Clamp((int)LevelXPCalc.XPToLevel((ulong)xp), 1, 99);
	}

	private bool CanBuy(BuyableDefinition def)
	{
		// Any hollow-point price makes an item unbuyable here. Otherwise, both the level and the
		// money must suffice.
		return def.hollow_points == 0 && Level() >= def.level && bloodMoney >= def.purchaseCost;
	}

	private static bool IsFree(BuyableDefinition def)
	{
		return def.purchaseCost == 0 && def.hollow_points == 0;
	}

	private bool IsOutfitCollected(OutfitDefinition def)
	{
		return IsFree(def) || outfitCollected.Contains(OutfitUID(def.type, def.GetName()));
	}

	private static int StartAmmo(WeaponDefinition def)
	{
		// Example: an initialAmmo of 50 with a maxAmmo of 30 starts at 30. A weapon with a maxAmmo
		// of 0 starts with none.
		return (def.maxAmmo == 0) ? 0 : Mathf.Clamp(def.initialAmmo, 0, def.maxAmmo);
	}

	private static OutfitDefinition FindOutfit(int type, string name)
	{
		foreach (OutfitDefinition def in GameplaySettings.GetOutfits())
			if (def.type == type && def.GetName() == name)
				return def;
		return null;
	}

	private static string OutfitUID(int type, string name)
	{
		return type + ":" + name;
	}

	private static string Join(ArrayList list)
	{
		// ToArray(typeof(string)) needs every element to be a string.
		return String.Join(",", (string[])list.ToArray(typeof(string)));
	}

	private static GlobalSettings Globals()
	{
		return GameplaySettings.GetInstance().globalSettings;
	}
}

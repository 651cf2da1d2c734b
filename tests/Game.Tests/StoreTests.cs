/*
 * Calls the network client directly. Settings lines go to its private parser and the filled fields
 * and raised events are read back. Buy and score calls are checked against money, level, ammo cap
 * and game id. Each Player.Events() list collects only the events raised after it is taken, so
 * each step counts just its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The settings line protocol, the text formats and the user-data store (issue 3's rules).
public class ProtocolTests
{
	static void Parse(string lines)
	{
		// ParseSettings is private, so it is reached by reflection; anything it throws arrives
		// wrapped in a TargetInvocationException, which is why the tests below read
		// InnerException.
		typeof(NetworkClient).GetMethod("ParseSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Persistent.GetNWC(), new object[] { lines });
	}

	[Fact]
	public void LinesFillTypedFieldsAndArraysAndRaiseTheirEvents()
	{
		Player.ToMainMenu();
		List<string> events = Player.Events();
		// As these lines use it, a line is a section, an optional key such as a weapon or outfit,
		// a field, a type letter (d, f or s) and a value; type a takes a count, an element type
		// and then the items.
		Parse("gf;chickenBonus;d;40\ngf;enemyXPMultiplier;a;4;f;1.5;2;2.5;3\nwrp;M4;reloadtime;f;2.5\nor;3:GOGGLES;level;d;2\n"
			+ "ud;rank;s;CORPORAL\nud;bloodMoney;d;1500\nud;level;d;3\nud;equipped;a;0;s\nwud;M4;ammo;d;200\nevent;buy_deny;M4");
		Assert.Equal(40, GameplaySettings.GetGlobals().chickenBonus);
		Assert.Equal(new float[] { 1.5f, 2, 2.5f, 3 }, GameplaySettings.GetGlobals().enemyXPMultiplier);
		Assert.Equal(2.5f, GameplaySettings.GetWeaponDef("M4", GameplaySettings.WD_PLAYER).reloadtime);
		Assert.Equal(2, GameplaySettings.GetOutfits().Cast<OutfitDefinition>().Single(o => o.GetName() == "GOGGLES").level);
		UserData ud = UserData.GetInstance();
		Assert.Equal("CORPORAL", ud.rank);
		Assert.Equal(1500, ud.bloodMoney);
		Assert.Equal(new[] { "Pistol", "M4" }, ud.equipped);  // an empty array keeps the old one
		Assert.Equal(200, ud.GetWeaponUserDataByName("M4").ammo);
		foreach (string e in new[] { "bloodMoney;500", "levelup;3", "ammo_bought;M4", "buy_deny;M4", "refreshMenus" })
			Assert.Contains(e, events);
	}

	[Fact]
	public void ALineWithoutFieldsIsIgnoredAndAnUnknownOrMistypedFieldThrows()
	{
		Player.ToMainMenu();
		// The fieldless line is skipped without stopping the parse, so the line after it still
		// sets killChainBonus.
		Parse("gf;chickenBonus;d;50\nbroken\ngf;killChainBonus;d;99");
		Assert.Equal(50, GameplaySettings.GetGlobals().chickenBonus);
		Assert.Equal(99, GameplaySettings.GetGlobals().killChainBonus);
		Exception e = Assert.Throws<TargetInvocationException>(() => Parse("gf;noSuchField;d;1")).InnerException;
		Assert.Contains("noSuchField", e.Message);
		e = Assert.Throws<TargetInvocationException>(() => Parse("gf;chickenBonus;s;many")).InnerException;
		Assert.Contains("chickenBonus", e.Message);
	}

	[Fact]
	public void VariablesAndNumbersFollowTheLanguage()
	{
		Player.ToMainMenu();
		Hashtable vars = new Hashtable();
		vars["LEVEL"] = 5;
		// ${...} takes its value from the table, $[...] from the language's strings, and an
		// unknown variable stays as written.
		Assert.Equal("5 Back ${NONE}", Utils.SubstituteVariables("${LEVEL} $[MENU_BACK] ${NONE}", vars));
		Assert.Equal("$1,234,567", Utils.MoneyToString(1234567));
		Assert.Equal("1,234,567", Utils.NumberToString(1234567));
		Language.ChangeLanguage("DE");
		Player.Frames(5);
		Assert.Equal("5 Zurück", Utils.SubstituteVariables("${LEVEL} $[MENU_BACK]", vars));
		// German groups digits with dots and puts the dollar sign after the amount.
		Assert.Matches(@"^1\.234\.567\s\$$", Utils.MoneyToString(1234567));
		Assert.Equal("1.234.567", Utils.NumberToString(1234567));
	}
}

public class StoreTests
{
	static NetworkClient Nwc { get { return Persistent.GetNWC(); } }

	static int Denied(List<string> events)
	{
		// Counts only refusals, by their buy_deny prefix, among the events collected since the
		// list was taken.
		return events.Count(e => e.StartsWith("buy_deny;"));
	}

	[Fact]
	public void AWeaponIsSoldOnlyWithTheLevelAndTheMoneyAndOnlyOnce()
	{
		Player.ToMainMenu(1500, 0);  // level 1: MAC10 needs level 2
		List<string> events = Player.Events();
		Nwc.BuyWeapon("MAC10");
		Assert.Equal(1, Denied(events));
		Player.ToMainMenu(1499, 1000);  // level 2, 1 short of 1500
		events = Player.Events();
		Nwc.BuyWeapon("MAC10");
		// Refused though level 2 now allows it: the money is 1 short, and no weapon entry is
		// created.
		Assert.Equal(1, Denied(events));
		Assert.Null(UserData.GetInstance().GetWeaponUserDataByName("MAC10"));

		Player.ToMainMenu(1500, 1000);
		events = Player.Events();
		Nwc.BuyWeapon("MAC10");
		UserData ud = UserData.GetInstance();
		Assert.Equal(0, ud.bloodMoney);
		Assert.True(ud.GetWeaponUserDataByName("MAC10").collected);
		Assert.Equal(90, ud.GetWeaponUserDataByName("MAC10").ammo);
		// A second purchase of a weapon already held is refused, and that refusal is the only one
		// in this list.
		Nwc.BuyWeapon("MAC10");
		Assert.Equal(1, Denied(events));
	}

	[Fact]
	public void AmmoIsSoldUpToTheCapForFiniteWeaponsAndTheMoney()
	{
		Player.ToMainMenu(1000, 0);  // M4 120 of 300, 1 a bullet
		List<string> events = Player.Events();
		// 120 + 181 = 301 passes the cap of 300, so the whole order is refused; the 180 below
		// fills it to exactly 300 and costs 180, leaving 820.
		Nwc.BuyAmmo("M4", 181);
		Nwc.BuyAmmo("Pistol", 12);  // infinite
		Nwc.BuyAmmo("MAC10", 30);  // not owned
		Assert.Equal(3, Denied(events));
		Nwc.BuyAmmo("M4", 180);
		Assert.Equal(300, UserData.GetInstance().GetWeaponUserDataByName("M4").ammo);
		Assert.Equal(820, UserData.GetInstance().bloodMoney);

		Player.ToMainMenu(100, 0);
		events = Player.Events();
		// 120 bullets cost 120 with only 100 money, so the order is refused outright, not cut down
		// to what the money buys.
		Nwc.BuyAmmo("M4", 120);
		Assert.Equal(1, Denied(events));
		Assert.Equal(120, UserData.GetInstance().GetWeaponUserDataByName("M4").ammo);
	}

	[Fact]
	public void KillsOfTheRunningGameGiveXPLevelAndRankUpToTheTop()
	{
		Player.ToMainMenu();
		List<string> events = Player.Events();
		Player.Click("Start mission");
		Player.Wait(1);
		Player.Click("Play");  // Low threat: 1 XP multiplier
		Assert.Contains("startgame", events);
		Assert.Equal(GameState.PREGAME_AWAIT_CLICK, GameState.GetState());
		UserData ud = UserData.GetInstance();
		WeaponKills kills = new WeaponKills();
		kills.killsNormal = 20;
		kills.killsHeadshot = 10;
		// A score for another game id is ignored.
		Nwc.ApplyScore(ud.gameID + 1, 10, new[] { kills });
		Assert.Equal(0, ud.experience_points);
		Nwc.ApplyScore(ud.gameID, 10, new[] { kills });  // 40 kills x 50 XP x 0.5
		Assert.Equal(1000, ud.experience_points);
		Assert.Equal(2, ud.level);
		Assert.Contains("levelup;2", events);
		Nwc.ApplyScore(ud.gameID, 1000000, new WeaponKills[0]);
		// A score far past the table stops XP at 4949999, one under LevelToXP(99), which keeps
		// level 99 and its rank.
		Assert.Equal(4949999, ud.experience_points);
		Assert.Equal(99, ud.level);
		Assert.Equal(LevelXPCalc.LevelToRank(99), ud.rank);
	}
}

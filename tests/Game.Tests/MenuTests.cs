/*
 * Drives the main menu through Player and GuiDriver, checking both what the screen lists and the
 * UserData and Settings behind it. Most tests start at the main menu with Player.ToMainMenu, which
 * boots the preloader on a prefs file. Booting again on the same file stands for a restart, and
 * the asserts after it check what was saved. The last test skips the screens and calls
 * NetworkClient directly to check the outfit slots.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

// The menus as a new user tries them (issue 4's jobs), and the locks and slots they rest on.
public class MenuTests
{
	/// <summary>
	/// This is read through GetInstance on every use, so each read follows the instance of the
	/// current boot; Player.Boot restores the game's static fields between boots.
	/// </summary>
	static UserData Ud { get { return UserData.GetInstance(); } }

	static void Open(string button)
	{
		// Player.Click already steps three frames; the extra second (30 frames at Player.Frame)
		// gives what the click opened time to show before the next assert.
		Player.Click(button);
		Player.Wait(1);
	}

	[Fact]
	public void ThePreloaderLoadsTheMenuWhichShowsTheLogoFirst()
	{
		Player.Boot("Preloader");
		Player.Wait(1);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Contains("menuTexture", Player.Screen);
		Assert.DoesNotContain("Start mission", Player.Screen);
		// By six seconds after boot, the logo has given way to the menu's buttons.
		Player.Wait(5);
		Assert.DoesNotContain("menuTexture", Player.Screen);
		Assert.Contains("Start mission", Player.Screen);
	}

	[Fact]
	public void TheFirstRunAsksForTheLanguageOnce()
	{
		// Both boots share this one store, so the second boot reads what the first one saved.
		string prefs = Path.GetTempFileName();
		Player.Boot("Preloader", prefs);
		Player.Wait(7);
		Assert.Contains("\"English\"", Player.Screen);
		// This steps from English to the next language, which the German labels show after
		// Speichern.
		Player.Click("HorizontalPickerNextButton");
		Player.Wait(0.5f);
		Player.Click("Speichern");
		Assert.Equal("DE", Ud.preferredLanguage);
		Assert.Contains("Mission starten", Player.Screen);

		// On the same prefs the chooser is skipped, and the saved language already labels the
		// menu.
		Player.Boot("Preloader", prefs);
		Player.Wait(7);
		Assert.DoesNotContain("Speichern", Player.Screen);
		Assert.Contains("Mission starten", Player.Screen);
	}

	[Fact]
	public void QuitEndsTheProgram()
	{
		Player.ToMainMenu();
		// GuiDriver.Click steps no frames itself, so the quit is only looked for after the frames
		// below.
		Assert.True(GuiDriver.Click("quit_button"));
		Player.Frames(2);  // hover, then the click; the host steps no further
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void EquipmentSellsWeaponsAndAmmoAndKeepsThemAcrossARestart()
	{
		string prefs = Player.ToMainMenu(2000, 3000);  // level 3
		Open("Equipment");
		Open("MAC10");
		Assert.Contains("Do you want to buy this item?", Player.Screen);
		Open("Yes");
		// The MAC10 took 1500 of the 2000.
		Assert.Contains("$500", Player.Screen);
		Assert.True(Ud.GetWeaponUserDataByName("MAC10").collected);
		Assert.Equal(new[] { "MAC10", "M4" }, Ud.equipped);  // a bought weapon is put on
		Player.Click("Pistol");
		Open("Equip");
		Assert.Equal(new[] { "Pistol", "M4" }, Ud.equipped);
		Player.Click("M4");
		Open("Buy ammo");
		Assert.Contains("button  \"Buy ammo\"  [disabled]", Player.Screen);  // behind the popup
		Open("Buy");  // one clip
		Assert.Equal(150, Ud.GetWeaponUserDataByName("M4").ammo);
		// One M4 clip adds ammo up to 150 and costs 30, so money goes from 500 to 470.
		Assert.Equal(470, Ud.bloodMoney);

		Open("Shotgun");  // 3000
		Assert.Contains("You don't have enough blood money to buy this.", Player.Screen);
		Open("Back");
		// A refused purchase leaves no record for the weapon at all.
		Assert.Null(Ud.GetWeaponUserDataByName("Shotgun"));

		Player.ToMainMenu(prefs);
		Assert.Equal(470, Ud.bloodMoney);
		Assert.True(Ud.GetWeaponUserDataByName("MAC10").collected);
		Assert.Equal(150, Ud.GetWeaponUserDataByName("M4").ammo);
		Assert.Equal(new[] { "Pistol", "M4" }, Ud.equipped);
	}

	[Fact]
	public void CharacterSellsAndDressesAndKeepsItAcrossARestart()
	{
		string prefs = Player.ToMainMenu(3000, 6000);  // level 4
		Open("Character");
		Player.Click("VETERAN");
		Open("Buy");
		Open("Yes");
		// VETERAN took 1500 of the 3000.
		Assert.Equal(1500, Ud.bloodMoney);
		Assert.Equal("0:VETERAN", Ud.outfitEquipped[0]);  // a bought item is put on
		Player.Click("ROOKIE");
		Open("Equip");
		Assert.Equal("0:ROOKIE", Ud.outfitEquipped[0]);
		Player.Click("GOGGLES");
		Open("Buy");
		Open("Yes");
		Assert.Contains("3:GOGGLES", Ud.outfitEquipped);
		Open("Unequip");
		Assert.DoesNotContain("3:GOGGLES", Ud.outfitEquipped);
		// Equipping again puts the goggles back on, so the restart finds them worn.
		Open("Equip");

		Player.ToMainMenu(prefs);
		// The goggles cost 1000, so money goes from 1500 to 500.
		Assert.Equal(500, Ud.bloodMoney);
		Assert.Equal(new[] { "0:VETERAN", "3:GOGGLES" }, Ud.outfitCollected);
		// outfitCollected holds only bought items; outfitEquipped also keeps the starting ROOKIE
		// and WOODLAND in their "slot:NAME" entries.
		Assert.Equal(new[] { "0:ROOKIE", "1:WOODLAND", "2:STEEL_HELMET", "3:GOGGLES" }, Ud.outfitEquipped);
	}

	[Fact]
	public void HelpTurnsItsPagesToTheEnd()
	{
		Player.ToMainMenu();
		Open("Help");
		// Each page's title is checked and then Next is clicked; after the third page there is no
		// Next, and the main menu is back.
		foreach (string page in new[] { "\"Controls\"", "\"Weapons\"", "\"Your mission\"" })
		{
			Assert.Contains(page, Player.Screen);
			Open("Next");
		}
		Assert.DoesNotContain("Next", Player.Screen);
		Assert.Contains("Start mission", Player.Screen);
	}

	[Fact]
	public void OptionsChangeDefaultAndSurviveARestartWithTheLanguage()
	{
		string prefs = Path.GetTempFileName();
		// The plain ToMainMenu clicks Save on the first-run chooser, so English is stored before
		// Options changes it.
		Player.ToMainMenu(prefs);  // the first run's language saved
		Open("Options");
		Open("Change language");  // opens on the first click
		// The indexed Player.Click waits a full second, because the picker arrows drop their
		// tooltip while the select sound plays.
		Player.Click("HorizontalPickerNextButton", 0);
		Open("Speichern");
		Assert.Equal("DE", Ud.preferredLanguage);

		Settings s = Persistent.GetInstance().settings;
		Player.Click("1", 1, 1f);  // Y at its right end
		Player.Click("1", 0, 0.2f);  // X
		Player.Click("Maus invertieren");
		// Y at the right end reads 5 and X at 0.2 reads 1.08, which fits a linear 0.1 to 5 scale:
		// 0.1 + 0.2 × 4.9 = 1.08.
		Assert.Equal(1.08f, s.mouseSensX, 2);
		Assert.Equal(5f, s.mouseSensY, 2);
		Assert.True(s.mouseInvertedY);
		// Standard sets both sensitivities back to 1 and turns inversion off; X and inversion are
		// then set again, so the restart has values that differ from the defaults.
		Player.Click("Standard");
		Assert.Equal(1f, s.mouseSensX);
		Assert.Equal(1f, s.mouseSensY);
		Assert.False(s.mouseInvertedY);
		Player.Click("1", 0, 0.2f);
		Player.Click("Maus invertieren");
		Open("Zurück");

		Player.ToMainMenu(prefs);
		// Settings is read again because the restart restored Persistent's statics.
		s = Persistent.GetInstance().settings;
		Assert.Equal(1.08f, s.mouseSensX, 2);
		Assert.True(s.mouseInvertedY);
		Assert.Contains("Mission starten", Player.Screen);
	}

	[Fact]
	public void StartMissionPlaysTheStoryAndStartsTheGame()
	{
		Player.ToMainMenu(1000, 3000);  // level 3: medium threat
		Open("Start mission");
		Assert.Contains("Townhall defence", Player.Screen);
		Player.Click("HorizontalPickerNextButton", 0);  // threat; the only mission can't turn, and medium is the last unlocked
		Player.Click("HorizontalPickerNextButton", 0);  // duration
		Assert.Contains("Medium", Player.Screen);
		Assert.Contains("20 minutes", Player.Screen);
		Assert.Contains("$400", Player.Screen);  // the price of war, 20 a minute
		Open("Play");
		// The 400 is taken from the 1000 as soon as Play is clicked.
		Assert.Equal(600, Ud.bloodMoney);
		// 20 minutes is 1200 seconds, and Persistent.fps holds that same playtime XORed with the
		// fixed value.
		Assert.Equal(1200f, Persistent.playtimeLeft);
		Assert.Equal(1200 ^ 12835122, Persistent.fps);
		// The difficulty index counts from low, so 1 is medium.
		Assert.Equal(1, Ud.last_difficulty_played);
		Assert.Equal(20, Ud.gameLength);
		Assert.Equal(1, Ud.last_mission_played);
		foreach (string page in new[] { "TOWNHALL-story-1", "TOWNHALL-story-2" })
		{
			Assert.Contains(page, Player.Screen);
			GuiDriver.ClickAt(512, 320);
			Player.Frames(2);
		}
		// The state is already GAME after the last story click; the scene itself has loaded two
		// frames later.
		Assert.Equal(GameState.GAME, GameState.GetState());
		Player.Frames(2);
		Assert.Equal("Townhall", Application.loadedLevelName);
	}

	[Fact]
	public void TheShopsLockItemsAboveTheLevelAndRefuseThoseAboveTheMoney()
	{
		Player.ToMainMenu(1000, 6000);  // level 4
		Open("Character");
		Player.Click("WARPAINT");  // level 8
		Assert.Contains("button  \"Buy\"  [disabled]", Player.Screen);
		Player.Click("VETERAN");  // 1500
		Open("Buy");
		Assert.Contains("You don't have enough blood money to buy this.", Player.Screen);
		Open("Back");
		Assert.Empty(Ud.outfitCollected);
		Open("Done");
		Open("Equipment");
		Open("Sniper");  // level 8
		// A locked item opens no purchase popup.
		Assert.DoesNotContain("Do you want", Player.Screen);
		Assert.Contains("button  \"Buy ammo\"  [disabled]", Player.Screen);
		Assert.Null(Ud.GetWeaponUserDataByName("Sniper"));
		Assert.Equal(1000, Ud.bloodMoney);
	}

	[Fact]
	public void MissionsUnlockByTheCampaignAndThreatLevelsByThePlayersLevel()
	{
		// The third argument records the first mission as finished, which unlocks the second one.
		Player.ToMainMenu(1000, 15000, 1);  // level 6, the first mission won
		Open("Start mission");
		Player.Click("HorizontalPickerNextButton", 0);
		Assert.Contains("Bus escort", Player.Screen);
		Assert.Contains("10 minutes", Player.Screen);  // the bus has a fixed length
		Player.Click("HorizontalPickerNextButton", 0);
		Player.Click("HorizontalPickerNextButton", 0);
		Assert.Contains("High", Player.Screen);
		// the third mission and extreme threat are locked (the bus's fixed duration shows its arrows disabled)
		Assert.DoesNotContain(GuiDriver.Controls, c => c.Enabled && c.Tooltip == "HorizontalPickerNextButton");
		Assert.Contains("More threat levels at level 10", Player.Screen);
	}

	[Fact]
	public void SkinOutfitAndHelmetHaveOneSlotEachAndAccessoriesComeAndGo()
	{
		Player.ToMainMenu(20000, 36000);  // level 9
		NetworkClient nwc = Persistent.GetNWC();
		nwc.BuyOutfit(OutfitType.HELMET, "KEVLAR_HELMET");
		nwc.EquipOutfit(OutfitType.HELMET, "KEVLAR_HELMET");
		// Unequipping the helmet leaves it in slot 2, as the assert below shows; only accessories
		// come off.
		nwc.UnequipOutfit(OutfitType.HELMET, "KEVLAR_HELMET");
		nwc.BuyOutfit(OutfitType.ACCESSORY, "GOGGLES");
		nwc.BuyOutfit(OutfitType.ACCESSORY, "HEADSET");
		nwc.EquipOutfit(OutfitType.ACCESSORY, "GOGGLES");
		// Both accessories share slot 3 and are kept in the order they were equipped.
		nwc.EquipOutfit(OutfitType.ACCESSORY, "HEADSET");
		Assert.Equal(new[] { "0:ROOKIE", "1:WOODLAND", "2:KEVLAR_HELMET", "3:GOGGLES", "3:HEADSET" }, Ud.outfitEquipped);
		nwc.UnequipOutfit(OutfitType.ACCESSORY, "GOGGLES");
		// DESERT was never bought, so this changes nothing.
		nwc.EquipOutfit(OutfitType.OUTFIT, "DESERT");  // not bought
		Assert.Equal(new[] { "0:ROOKIE", "1:WOODLAND", "2:KEVLAR_HELMET", "3:HEADSET" }, Ud.outfitEquipped);
	}
}

// Issue 5: playing the WAVES mission "Townhall" as the host builds it: the jobs first (a kill, the timed win, the loss, the pause menu,
// the supplies), then the rules they rest on. The HUD draws its numbers as texture cut-outs, so these read the game's state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class MissionTests
{
	static FLSystem Sys { get { return FLSystem.GetInstance(); } }
	static ScoreSystem Scorer { get { return ScoreSystem.GetInstance(); } }
	static ScoreGroup Group { get { return Scorer.GetCurrentScoreGroup(); } }
	static UserData Ud { get { return UserData.GetInstance(); } }
	static PlayerWeaponSystem Weapons { get { return (PlayerWeaponSystem) Sys.GetPlayer().GetComponent(typeof(PlayerWeaponSystem)); } }
	static Weapon Gun { get { return Weapons.GetCurrentWeapon(); } }

	// The name of the barricade mesh that the town hall shows (Barricade0 = undamaged ... Barricade5 = the last one fallen).
	static string Barricade()
	{
		return ((GameObjectSwitcher) GameObject.Find("/LevelData/TownHallDoor").GetComponent(typeof(GameObjectSwitcher))).GetEnabledGameObject().name;
	}

	// The texture that the town hall's door shows (its own, or townhallDamage1 ... 5).
	static string DoorTexture()
	{
		return GameObject.Find("/TownHall/Door").renderer.material.mainTexture.name;
	}

	[Fact]
	public void AKillInFrontScoresItsBucketsAndPaysXP()
	{
		Player.Boot("Townhall");
		Player.Wait(5);
		// One frame of input is enough to turn the crosshair off the enemy's line.
		Player.Axis("Mouse X", 20, Player.Frame);  // turned away, the first enemy (coming down the crosshair's line) is missed
		Player.Hold("Fire1", 1);
		Assert.Equal(0, Scorer.GetGameKills());
		Player.Axis("Mouse X", -20, Player.Frame);
		Player.Hold("Fire1", 2);
		Assert.Equal(1, Scorer.GetGameKills());
		Assert.Equal(1, Group.numHeadEvents);  // level shots hit above y = 2
		Assert.Equal(30, Group.buckets);  // the M4's headshot money at the direct start's threat level
		Assert.Equal(0, Ud.experience_points);  // the chain is still open
		// Waiting past the chain's timeout closes the chain, which rolls its buckets into the
		// score and pays its XP.
		Player.Wait(6);
		Assert.Equal(30, Scorer.GetScore());
		Assert.Equal(75, Ud.experience_points);  // enemyXP 50 x 1.5
		Assert.Empty(Engine.Exceptions);
		Sys.SetEndSequenceMode(FLSystem.ESM_LOST);  // the end pays only a chain still open: this one was paid
		Assert.Equal(75, Ud.experience_points);
	}

	[Fact]
	public void TheClockRunningOutWinsAndTheScoreScenePaysOut()
	{
		string prefs = System.IO.Path.GetTempFileName();
		// Stepping the duration picker back twice gives a one-minute mission; the fresh prefs file
		// lets the restart check persistence.
		Player.MissionSetup("HorizontalPickerPreviousButton", 2, prefs);
		Assert.Contains("1 minutes", Player.Screen);
		Player.PlayThroughTheStory();
		Assert.Equal(GameState.GAME, GameState.GetState());
		int money = Ud.bloodMoney;
		// 59 s in, the one-minute clock has not run out; two more seconds pass the 60 s.
		Player.Wait(59);
		Assert.Equal(FLSystem.ESM_INGAME, Sys.GetEndSequenceMode());
		Player.Wait(2);
		Assert.Equal(FLSystem.ESM_WON, Sys.GetEndSequenceMode());
		Assert.True(Persistent.totalScore.hasWon);
		Assert.Equal(GameState.HS_WAIT_CLICK, GameState.GetState());
		int pay = Persistent.totalScore.totalRoundScore + 50;  // the completion bonus: 50 a minute at the low threat level
		int xp = Ud.experience_points;
		// The win sequence takes no click before 5 s.
		Player.Wait(5);
		Player.Press("Fire1");
		Player.Frames(2);
		Assert.Equal("Score", Application.loadedLevelName);
		// The score scene's tally takes its time before the totals appear.
		Player.Wait(25);
		Assert.Contains("Total money earned", Player.Screen);
		Assert.Contains("$" + pay, Player.Screen);
		Player.Click("Done");
		Player.Click("Back");
		Player.Frames(2);
		Assert.Equal(GameState.MENU, GameState.GetState());
		Assert.Equal(money + pay, Ud.bloodMoney);
		// The score scene pays money only; the XP was paid during the game.
		Assert.Equal(xp, Ud.experience_points);
		Assert.Equal(1, Ud.highest_mission_finished);
		Assert.Empty(Engine.Exceptions);
		Player.ToMainMenu(prefs);
		Assert.Equal(money + pay, Ud.bloodMoney);
		Assert.Equal(xp, Ud.experience_points);
	}

	[Fact]
	public void DyingAtTheWorldBoundsEndsOnTheLosePath()
	{
		Player.Boot("Townhall");
		Player.Wait(1);
		int money = Ud.bloodMoney;
		// 11 s of running right reaches the world bounds.
		Player.Axis("Horizontal", 1, 11);
		Assert.Equal(FLSystem.ESM_LOST, Sys.GetEndSequenceMode());
		Assert.False(Persistent.totalScore.hasWon);
		// The end sequence plays in slow motion until the next scene resets the time scale.
		Assert.Equal(0.1f, Time.timeScale);
		Assert.Equal(GameState.HS_WAIT_CLICK, GameState.GetState());
		Player.Wait(1);
		Assert.Equal("Townhall", Application.loadedLevelName);  // the lose sequence waits for a click after 5 s
		Player.Wait(4);
		Player.Press("Fire1");
		Player.Frames(2);
		Assert.Equal("Score", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Player.Wait(25);
		Assert.Equal(money + Persistent.totalScore.totalRoundScore, Ud.bloodMoney);  // no completion bonus
		// -1: no mission finished.
		Assert.Equal(-1, Ud.highest_mission_finished);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ThePauseMenuStopsTheClockResumesAndExitsToTheMenu()
	{
		Player.Boot("Townhall");
		Player.Wait(3);
		Player.Press("escape");
		Player.Frames(2);
		foreach (string item in new[] { "Paused", "Resume game", "Help", "Options", "Exit game" })
			Assert.Contains(item, Player.Screen);
		float clock = Persistent.playtimeLeft;
		Player.Wait(1);
		// While paused the mission clock does not move.
		Assert.Equal(clock, Persistent.playtimeLeft);
		Player.Click("Resume game");
		Player.Wait(1);
		Assert.DoesNotContain("Paused", Player.Screen);
		Assert.True(Persistent.playtimeLeft < clock);
		Player.Press("escape");
		Player.Frames(2);
		Player.Click("Exit game");
		Assert.Equal(GameState.MENU, GameState.GetState());
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(-1, Ud.highest_mission_finished);
		// FLHUD.OnGUI reads the FLSystem that the game's end cleared in this frame's click (the game's own, as in Unity)
		Assert.All(Engine.Exceptions, e => Assert.Contains("FLHUD.OnGUI", e.StackTrace));
	}

	[Fact]
	public void TheTentCallsTheSuppliesWhosePickupsRefillAndRepair()
	{
		Player.Boot("Townhall");
		Player.Wait(1);
		Player.Axis("Horizontal", 1, 1.2f);  // within 10 of the tent
		Player.Wait(6);
		// The M4's reserve before the pickup; its clip adds 30.
		Assert.Equal(90, Gun.GetAmmo());
		Player.Axis("Vertical", 1, 1);  // onto the ammo crate
		Assert.Equal(120, Gun.GetAmmo());  // a clip for each weapon with limited ammo
		Assert.Null(GameObject.Find("AmmoPickup(Clone)"));
		Player.Wait(9);
		Assert.Equal("Barricade1", Barricade());  // the first exploder has blown the barricade
		Player.Axis("Vertical", -1, 2);  // back onto the toolbox
		Assert.Null(GameObject.Find("ToolboxPickup(Clone)"));
		// The toolbox repairs the barricade that the exploder blew.
		Assert.Equal("Barricade0", Barricade());
		Assert.Equal(1, Sys.GetTownhallRepairs());
		Assert.Empty(Engine.Exceptions);
	}

	// WaveSpawner and PathEvaluator: each wave waits its time (x the threat level's factor, 1 here), sends its enemies spawnInterval apart,
	// enemy k of a wave along path k % 3 from its node 0; the last wave repeats. At the door an exploder blows a barricade, the others shoot it.
	[Fact]
	public void WavesSendTheirEnemiesOnTimeAlongThePathsToTheDoor()
	{
		Player.Boot("Townhall");
		WavePath[] paths = new[] { "PathFront", "PathLeft", "PathRight" }.Select(p => (WavePath) GameObject.Find(p).GetComponent(typeof(WavePath))).ToArray();
		float start = -1;
		List<EnemyScript> sent = new List<EnemyScript>();
		List<float> times = new List<float>();
		// The path index restarts with each wave: waves of 3, 4 and 6 enemies, then the last wave
		// repeating from path 0.
		int[] path = { 0, 1, 2, 0, 1, 2, 0, 0, 1, 2, 0, 1, 2, 0, 1 };
		string doorFellAt = null;
		// 50 s of game time reaches two enemies into the first repeat of the last wave.
		while (Time.time < 50)
		{
			Player.Frames(1);
			// Spawn times are measured from the GAME state, not from the boot.
			if (start < 0 && GameState.GetState() == GameState.GAME) start = Time.time;
			foreach (EnemyScript e in UnityEngine.Object.FindObjectsOfType(typeof(EnemyScript)))
			{
				if (sent.Contains(e)) continue;
				Assert.True(Vector3.Distance(e.transform.position, paths[path[sent.Count]].GetNode(0).transform.position) < 0.5f);
				sent.Add(e);
				times.Add(Time.time - start);
			}
			// sent[1] is the first wave's exploder; a destroyed Unity object converts to false, as
			// does a cleared Sys.
			if (doorFellAt == null && Sys && !Sys.IsTownHallUndamaged()) doorFellAt = (Time.time - start) + " " + Barricade() + (sent[1] ? "" : " exploder gone");
		}
		// 2 s apart in the first two waves, 1.5 s in the third and its repeat; each wave's wait
		// counts from the previous wave.
		float[] expected = { 2, 4, 6, 14, 16, 18, 20, 30, 31.5f, 33, 34.5f, 36, 37.5f, 47, 48.5f };
		Assert.Equal(expected.Length, times.Count);
		for (int k = 0; k < expected.Length; k++) Assert.InRange(times[k], expected[k], expected[k] + 0.7f);  // each wait ends on a frame
		Assert.Equal("AK47 Exploder AK47 RPG Exploder AK47 Exploder AK47 AK47 Exploder RPG Exploder AK47 AK47 AK47", string.Join(" ", sent.Select(e => e.enemyType)));
		Assert.StartsWith("1", doorFellAt);  // about 17 s in, by the wave's exploder, which is gone
		Assert.EndsWith("Barricade1 exploder gone", doorFellAt);
		Assert.Contains("SHOOTDOOR", sent[0].GetInfo());
		Assert.True(Vector3.Distance(sent[0].transform.position, GameObject.Find("/TownHall/Target1").transform.position) < 4.5f);
		Assert.Empty(Engine.Exceptions);
	}

	// FLSystem's door: its hit points, then a barricade falls (six meshes, and a damage texture); repairs put one back with full hit points
	// and the texture before; with the last one fallen, hits kill civilians (civilianMaxHP each) and exploders kill exploderCivilianKills;
	// none left loses the round.
	[Fact]
	public void DoorDamageBlowsBarricadesThenCostsCivilians()
	{
		Player.Boot("Townhall");
		Player.Wait(1.5f);
		// One hit point short of the first barricade.
		Sys.HitDoor(999);  // of 1000
		Assert.Equal("Barricade0", Barricade());
		Sys.HitDoor(1);
		Assert.Equal("Barricade1", Barricade());
		Assert.Equal("townhallDamage1", DoorTexture());
		Sys.RepairTownHallDoor();
		Assert.Equal("Barricade0", Barricade());
		Assert.Equal("townhallDoor", DoorTexture());
		// The repair restored full hit points, so 999 again leaves the door undamaged.
		Sys.HitDoor(999);
		Assert.True(Sys.IsTownHallUndamaged());
		// Each exploder blows a whole barricade whatever the hit points; five more fell the last.
		for (int i = 0; i < 5; i++) Sys.ExploderReachedDoor(Vector3.zero);
		Assert.Equal("Barricade5", Barricade());
		// 20 civilians at the start.
		Assert.Equal(20, Sys.GetCiviliansLeft());
		Sys.ExploderReachedDoor(Vector3.zero);
		// With no barricade left an exploder kills 4 civilians.
		Assert.Equal(16, Sys.GetCiviliansLeft());
		Sys.HitDoor(59);  // of 60
		// 59 is less than one civilian's 60 hit points.
		Assert.Equal(16, Sys.GetCiviliansLeft());
		Sys.HitDoor(120);
		// 120 is two civilians' worth.
		Assert.Equal(14, Sys.GetCiviliansLeft());
		Assert.Equal(FLSystem.ESM_INGAME, Sys.GetEndSequenceMode());
		// Exactly the 14 left, which loses the round.
		Sys.HitDoor(14 * 60);
		Assert.Equal(0, Sys.GetCiviliansLeft());
		Assert.Equal(FLSystem.ESM_LOST, Sys.GetEndSequenceMode());
	}

	// EnemyScript and ScoreSystem: a hit above headShotThreshold kills with the headshot damage and money, body hits take bulletDamage
	// until dead, a shot at an exploder's dynamite blows it up and its splash hurts those near; kills within scoreTimeout are one chain,
	// whose end pays its XP (the UserDataDatabase) and rolls its buckets into the score; the next kill starts a new chain.
	[Fact]
	public void HeadBodyAndDynamiteKillsScoreTheirWayAndChain()
	{
		Player.Boot("Townhall");
		Player.Wait(1.5f);
		EnemyScript[] e = new EnemyScript[4];
		EnemyType[] types = { EnemyType.AK47, EnemyType.RPG, EnemyType.Exploder, EnemyType.AK47 };
		for (int i = 0; i < 4; i++)
		{
			GameObject go = Sys.CreateEnemy(types[i]);
			// The enemies stand at x = 30, 40, 50 and 51, so only e[3] is within the exploder's
			// splash.
			go.transform.position = new Vector3(30 + (i < 3 ? 10 * i : 21), 0, -20);
			e[i] = (EnemyScript) go.GetComponent(typeof(EnemyScript));
		}
		Player.Frames(1);
		Weapon m4 = Gun;
		// 2.5 above the feet is above the headshot threshold, so one hit kills.
		e[0].ApplyDamage(e[0].transform.position + new Vector3(0, 2.5f, 0), m4);
		Assert.False(e[0].IsAlive());
		// 88 of 100 leaves it alive; the fifth hit kills.
		for (int i = 0; i < 4; i++) e[1].ApplyDamage(e[1].transform.position + Vector3.up, m4);  // 4 x 22 of 100
		Assert.True(e[1].IsAlive());
		Assert.Equal(1, Scorer.GetGameKills());
		e[1].ApplyDamage(e[1].transform.position + Vector3.up, m4);
		Assert.False(e[1].IsAlive());
		e[2].ApplyDamage(e[2].transform.position + new Vector3(0, 1.3f, 0.3f), m4);  // the dynamite
		Player.Frames(1);
		// The dynamite destroyed the exploder's object, which now converts to false.
		Assert.False(e[2]);
		Assert.True(e[3].IsAlive());  // 1 away of 6: 83 damage
		// 100 less the splash's 83.
		Assert.Equal(17, e[3].GetHP());
		e[3].ApplyDamage(e[3].transform.position + Vector3.up, m4);
		Assert.Equal(new[] { 1, 2, 1, 4 }, new[] { Group.numHeadEvents, Group.numBodyEvents, Group.numExplodeEvents, Scorer.GetGameKills() });
		// 30 for a headshot, 15 for each body kill, 30 for the dynamite.
		Assert.Equal(30 + 15 + 30 + 15, Group.buckets);
		WeaponKills m4Kills = (WeaponKills) Group.weaponKills[0];
		Assert.Equal(new[] { 2, 1 }, new[] { m4Kills.killsNormal, m4Kills.killsHeadshot });
		Assert.Equal(0, Ud.experience_points);
		// Past the chain's timeout: four kills at 75 XP each.
		Player.Wait(5.5f);
		Assert.Equal(4, Scorer.GetTotalScore().maxKillchain);
		Assert.Equal(1, Scorer.GetTotalScore().headshots);
		Assert.Equal(4 * 75, Ud.experience_points);
		// The buckets roll into the score a few seconds after the chain ends.
		Player.Wait(4);
		Assert.Equal(90, Scorer.GetScore());
		GameObject last = Sys.CreateEnemy(EnemyType.AK47);
		last.transform.position = new Vector3(30, 0, -30);
		Player.Frames(1);
		((EnemyScript) last.GetComponent(typeof(EnemyScript))).ApplyDamage(last.transform.position + new Vector3(0, 3, 0), m4);
		// A kill after the chain ended starts a new one: the buckets and events hold only this
		// headshot.
		Assert.Equal(new[] { 30, 1 }, new[] { Group.buckets, Group.numHeadEvents + Group.numBodyEvents });
		// The best chain so far keeps its 4.
		Assert.Equal(4, Scorer.GetTotalScore().maxKillchain);
		Assert.Empty(Engine.Exceptions);
	}

	// Weapon and PlayerWeaponSystem by the keys: Fire1 shoots from the clip (at the sky too), r reloads from the ammo (a hit then, ranked
	// below the reload, plays no hit animation), a reload or switch blocks the gun for its time, an empty gun clicks; 1/2/3 pick the
	// primary, secondary and special weapon; the pistol's ammo never ends.
	[Fact]
	public void WeaponsShootReloadRunDryAndSwitchByTheKeys()
	{
		Player.Boot("Townhall");
		Player.Wait(1.5f);
		Player.Axis("Mouse Y", 20, Player.Frame);  // at the open sky: the shot hits nothing
		Player.Press("Fire1");
		Player.Wait(0.2f);
		Player.Axis("Mouse Y", -40, Player.Frame);  // at the ground
		Player.Press("Fire1");
		Player.Wait(0.2f);
		// Both shots came from the clip, the one at the sky as well: 30 less 2.
		Assert.Equal(new[] { 28, 90 }, new[] { Gun.GetClipAmmo(), Gun.GetAmmo() });
		Player.Press("r");
		// The reload takes only the 2 missing rounds from the reserve: 90 to 88.
		Assert.Equal(new[] { 30, 88 }, new[] { Gun.GetClipAmmo(), Gun.GetAmmo() });
		Sys.GetPlayerController().ApplyDamage(Sys.GetPlayer().transform.position, 1);  // from straight on: HitRight
		Assert.False(Sys.GetPlayer().transform.Find("PlayerCharacterFBX").animation.IsPlaying("HitRight"));
		Player.Wait(1.8f);
		// 1.8 s into a 2 s reload, the shot is not fired.
		Player.Press("Fire1");  // still reloading (2 s)
		Assert.Equal(30, Gun.GetClipAmmo());
		Player.Wait(0.3f);
		Player.Press("2");
		Assert.Equal("Pistol", Gun.GetName());
		Player.Press("1");  // within the switch time
		Assert.Equal("Pistol", Gun.GetName());
		Player.Wait(0.4f);
		Player.Press("3");  // no special weapon equipped
		Player.Press("1");
		Assert.Equal("M4", Gun.GetName());
		Gun.ammo = 5;
		Player.Wait(0.5f);
		// Six seconds empty the clip of 30, reload the last 5 and fire them.
		Player.Hold("Fire1", 6);  // the clip, a reload of the last 5, those
		Assert.True(Gun.IsEmpty());
		Assert.Equal(new[] { 0, 0 }, new[] { Gun.GetClipAmmo(), Gun.GetAmmo() });
		Player.Press("Fire1");
		Assert.Equal(Gun.GetModelDesc().emptySound.clip, Sys.GetPlayer().audio.clip);
		// An empty click blocks the gun for about half a second.
		Assert.InRange(Weapon.nextState - Time.time, 0.4f, 0.5f);
		Player.Press("r");  // nothing to reload
		Assert.Equal(0, Gun.GetClipAmmo());
		Player.Wait(0.5f);
		Player.Press("2");
		Player.Wait(0.5f);
		Gun.SetClipAmmo(0);
		Player.Press("r");
		// The pistol's clip of 12 refills from its ammo, which never ends.
		Assert.Equal(12, Gun.GetClipAmmo());
		Assert.Empty(Engine.Exceptions);
	}

	// FLSystem.CallAirSupport, as the radio calls it: each bomber drops its three bombs (its clip's events, added by the first bomber).
	[Fact]
	public void EachBomberDropsThreeBombs()
	{
		Player.Boot("Townhall");
		Player.Wait(1.5f);
		GameObject target = new GameObject("RadioTarget");
		target.transform.position = new Vector3(30, 10, -20);
		for (int bomber = 0; bomber < 2; bomber++)
		{
			Sys.CallAirSupport(target.transform);
			Player.Wait(4);
			// Still three after the second call: the first bomber's explosions are gone after 8 s,
			// and the second bomber drops only three, so its clip's events were not added again.
			Assert.Equal(3, UnityEngine.Object.FindObjectsOfType(typeof(FadeOutPrefab)).Count(f => f.name == "AirraidExplosion(Clone)"));
			Player.Wait(4);
		}
		Assert.Empty(Engine.Exceptions);
	}

	// The integrity checks: the clock must match Persistent.fps (as NetworkClient.StartGame sets them together), and ScoreSystem's
	// counters their checksums; a change to one alone ends the game as an exit, straight back to the menu.
	[Fact]
	public void TamperingWithTheClockOrTheScoreEndsTheGame()
	{
		foreach (string tamper in new[] { "clock", "buckets" })
		{
			Player.Boot("Townhall");
			Player.Wait(1.5f);
			// The clock and fps are set as a pair, so the clock check passes until one is changed
			// alone.
			Persistent.playtimeLeft = 100;
			Persistent.fps = 100 ^ 12835122;
			// A kill through ScoreSystem updates the counters together with their checksums.
			Scorer.AddWeaponKill("M4", ScoreEvent.BODY);
			Player.Frames(2);
			// Two untampered frames leave the game running, so the exit below comes from the
			// tampering alone.
			Assert.Equal(FLSystem.ESM_INGAME, Sys.GetEndSequenceMode());
			if (tamper == "clock") Persistent.playtimeLeft = 500;
			else Group.buckets += 100;
			// Held here because the game's end clears the instance that Sys would return.
			FLSystem sys = Sys;
			Player.Frames(1);
			Assert.Equal(FLSystem.ESM_EXIT, sys.GetEndSequenceMode());
			Assert.Equal(GameState.MENU, GameState.GetState());
			// The check's GC.ReRegisterForFinalize(FLSystem.GetInstance()) gets the null that the game's end left (reported).
			Assert.All(Engine.Exceptions, e => Assert.Contains("ReRegisterForFinalize", e.StackTrace));
		}
	}
}

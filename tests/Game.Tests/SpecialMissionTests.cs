// Issue 6: the special missions as the host builds them: the endless Townhall, the bus, the chickens and their boss, Christmas; one
// test a mission, then the rules they rest on. The HUD draws its numbers as texture cut-outs, so these read the game's state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class SpecialMissionTests
{
	static FLSystem Sys { get { return FLSystem.GetInstance(); } }
	static UserData Ud { get { return UserData.GetInstance(); } }
	static ScoreSystem Scorer { get { return ScoreSystem.GetInstance(); } }
	const string Achievement = "[steam] achievement ";

	// After the end sequence: a click, the Score scene counting up; returns the money then.
	static int ToScore()
	{
		Player.Wait(6);
		InputDriver.Press("Fire1");
		Player.Frames(3);
		Assert.Equal("Score", Application.loadedLevelName);
		Player.Wait(25);
		Assert.Contains("Total money earned", Player.Screen);
		return Ud.bloodMoney;
	}

	// From a fresh start: the Townhall mission with the duration Endless, through its story into the game.
	static void StartEndless()
	{
		// Two clicks on the first picker's next arrow reach Endless.
		Player.MissionSetup("HorizontalPickerNextButton", 2);
		Assert.Contains("Endless", Player.Screen);
		Player.PlayThroughTheStory();
		Assert.Equal(GameState.GAME, GameState.GetState());
	}

	[Fact]
	public void EndlessCountsTheClockUpWithoutEndUntilDeathEndsItOnTheScore()
	{
		StartEndless();
		int money = Ud.bloodMoney;
		Player.Wait(20);
		Assert.Equal(GameMode.ENDLESS, Sys.GetGameMode());
		// In Endless, playtimeLeft counts up. The range allows for the frames spent getting into
		// the game.
		Assert.InRange(Persistent.playtimeLeft, 19, 21);
		Assert.Equal(FLSystem.ESM_INGAME, Sys.GetEndSequenceMode());
		Player.Axis("Horizontal", 1, 11);  // into the world bounds
		Assert.Equal(FLSystem.ESM_LOST, Sys.GetEndSequenceMode());
		Assert.Equal(GameState.HS_WAIT_CLICK, GameState.GetState());
		Assert.Equal(money + Persistent.totalScore.totalRoundScore, ToScore());  // no completion bonus
		Assert.Empty(Engine.Exceptions);
	}

	// FLSystem: the endless clock passing half an hour unlocks SURVIVE_HALF_HOUR_ENDLESS once, and the game goes on.
	[Fact]
	public void HalfAnHourOfEndlessUnlocksItsAchievementOnce()
	{
		StartEndless();
		Player.Wait(1);
		Persistent.playtimeLeft = 1799.5f;  // as the game's own clock has it, with its check value
		Persistent.fps = 1799 ^ 12835122;
		string said = Player.SteamOutput(() => Player.Wait(3));
		// Counts exact lines, so a second unlock fails the test where Contains would still pass.
		Assert.Equal(1, said.Split('\n').Count(l => l == Achievement + "SURVIVE_HALF_HOUR_ENDLESS"));
		// 1799.5 plus the 3 s is about 1802.5: the clock keeps counting past the unlock.
		Assert.InRange(Persistent.playtimeLeft, 1802, 1803);
		Assert.Equal(FLSystem.ESM_INGAME, Sys.GetEndSequenceMode());
	}

	static BusScript Bus { get { return (BusScript) GameObject.Find("Bus").GetComponent(typeof(BusScript)); } }

	static Vector3 Start(string path)
	{
		return ((WavePath) GameObject.Find(path).GetComponent(typeof(WavePath))).GetNode(0).transform.position;
	}

	// BusScript along the Bus scene's path: node 0 sends a wave down the front path, node 1 waits 3 s, node 2 backs up, node 3 opens
	// the road block, node 4 drives on, node 5 sends a wave down each of both paths, node 6 wins (an exploder has hit the town hall).
	[Fact]
	public void TheBusDrivesItsPathAndWinsAtItsEnd()
	{
		Player.Boot("Bus");
		Vector3 front = Start("PathFront"), side = Start("PathSide");
		EnableDisableMeshes block = (EnableDisableMeshes) GameObject.Find("RoadBlock").GetComponent(typeof(EnableDisableMeshes));
		GameObject open = block.meshesToEnable[0], closed = block.meshesToDisable[0];
		List<string> sent = new List<string>();
		List<float> sentAt = new List<float>(), turns = new List<float>();
		float z = Bus.transform.position.z, dir = -1, at11 = 0, openedAt = 0;
		string said = Player.SteamOutput(() =>
		{
			// Sys is false while FLSystem is missing or destroyed. The 60 s cap ends the loop if
			// the ride never ends.
			while ((!Sys || Sys.GetEndSequenceMode() == FLSystem.ESM_INGAME) && Time.time < 60)
			{
				Player.Frames(1);
				float dz = Bus.transform.position.z - z;
				z += dz;
				// The 0.01 threshold ignores standstill and jitter. dir starts at -1, the bus's
				// first direction, so turns records only reversals.
				if (Mathf.Abs(dz) > 0.01f && Mathf.Sign(dz) != dir)
				{
					dir = -dir;
					turns.Add(z);
				}
				if (at11 == 0 && Time.time >= 11) at11 = z;
				if (openedAt == 0 && open.active) openedAt = z;
				// Name plus instance id records each enemy once, when it first appears.
				foreach (EnemyScript e in UnityEngine.Object.FindObjectsOfType(typeof(EnemyScript)))
					if (!sent.Contains(e.name + e.GetInstanceID()))
					{
						sent.Add(e.name + e.GetInstanceID());
						sentAt.Add(Time.time);
						// Of the node 5 enemies (the 3rd to the 6th), the 4th and 6th start on the
						// side path and the rest on the front path.
						Assert.True(Vector3.Distance(e.transform.position, sentAt.Count == 4 || sentAt.Count == 6 ? side : front) < 1);
					}
			}
		});
		Assert.Equal(6, sent.Count);  // the trigger wave's two enemies, 2 s apart, at node 0 and down both paths at node 5
		Assert.InRange(sentAt[0], 1.5f, 3);
		Assert.InRange(sentAt[1] - sentAt[0], 2, 2.1f);
		Assert.InRange(sentAt[2], 27, 30);
		Assert.InRange(at11, 3.5f, 6);  // waiting by node 1 (z = 6)
		Assert.Equal(2, turns.Count);
		Assert.InRange(turns[0], -5, -3);  // node 2 (z = -4)
		Assert.InRange(openedAt, turns[0], turns[1]);  // node 3, backing up
		Assert.False(closed.active);
		Assert.InRange(turns[1], 11, 13);  // node 4 (z = 22), reached 10 away when backing
		Assert.Equal(FLSystem.ESM_WON, Sys.GetEndSequenceMode());
		Assert.InRange(z, -45, -43);  // node 6
		Assert.False(Sys.IsTownHallUndamaged());  // the first wave's exploder
		Assert.DoesNotContain(Achievement, said);
		Assert.True(Persistent.totalScore.hasWon);
		int money = Ud.bloodMoney;
		Assert.Equal(money + Persistent.totalScore.totalRoundScore + 1500, ToScore());  // the bus's 10 minutes at the direct start's 150 a minute
		Assert.Empty(Engine.Exceptions);
	}

	// BusScript's trigger: the player beside the bus holds it (and so its next node's wave) until he walks off.
	[Fact]
	public void ThePlayerBesideTheBusStopsIt()
	{
		Player.Boot("Bus");
		Player.Wait(1);
		Player.Axis("Horizontal", -1, 1);  // to x = 10, beside the bus coming down the road at x = 12
		Player.Wait(1);
		float z = Bus.transform.position.z;
		Player.Wait(5);
		// The bus stays exactly where it is while the player is beside it.
		Assert.Equal(z, Bus.transform.position.z);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(EnemyScript)));
		Player.Axis("Horizontal", 1, 0.5f);
		Player.Wait(2);
		Assert.True(Bus.transform.position.z < z - 4);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(EnemyScript)));  // node 0 (z = 26) passed
	}

	// BusScript's last node: with the first wave shot before it reaches the town hall, the ride ends won with the hall intact,
	// which unlocks STEAL_THE_TOWN_HALL_INTACT (not so with the hall hit: the first test).
	[Fact]
	public void TheRideEndingWithTheTownHallIntactUnlocksItsAchievement()
	{
		Player.Boot("Bus");
		Player.Wait(3);
		// Six seconds of fire shoots both enemies of the first wave before the exploder reaches
		// the town hall.
		Player.Hold("Fire1", 6);
		Assert.Equal(2, Scorer.GetGameKills());
		string said = Player.SteamOutput(() => { while (Sys.GetEndSequenceMode() == FLSystem.ESM_INGAME && Time.time < 60) Player.Frames(1); });
		Assert.Equal(FLSystem.ESM_WON, Sys.GetEndSequenceMode());
		Assert.True(Sys.IsTownHallUndamaged());
		Assert.Contains(Achievement + "STEAL_THE_TOWN_HALL_INTACT", said);
	}

	static ChickenLevel Level { get { return (ChickenLevel) GameObject.Find("ChickenLevel").GetComponent(typeof(ChickenLevel)); } }

	// ChickenLevel and ChickenBossScript: shooting the chickens on the posts brings the cut scene and the boss; the boss shot down
	// dies, which wins and unlocks CHICKEN; the Score pays the round with its chickens.
	[Fact]
	public void ShootingTheChickensBringsTheBossWhoseDeathWins()
	{
		Player.Boot("Chickens");
		Player.Wait(3);
		GameObject boss = Level.chickenBoss;
		Assert.False(boss.active);
		Player.Hold("Fire1", 3);
		Assert.Equal(5, Scorer.GetChickensKilled());
		Assert.True(boss.active);
		Assert.NotNull(GameObject.Find("ChickenCutScene(Clone)"));
		ChickenBossScript script = (ChickenBossScript) boss.GetComponent(typeof(ChickenBossScript));
		string said = Player.SteamOutput(() =>
		{
			// InputDriver.Hold is used here rather than Player.Hold, so the loop below can stop at
			// the end sequence instead of waiting the whole 25 s.
			InputDriver.Hold("Fire1", 25);
			while (Sys.GetEndSequenceMode() == FLSystem.ESM_INGAME && Time.time < 40) Player.Frames(1);
			// One more second, so a second CHICKEN unlock during the fade would show up in said.
			Player.Wait(1);
		});
		Assert.False(script.IsAlive());
		Assert.Equal(FLSystem.ESM_WON, Sys.GetEndSequenceMode());
		Assert.Equal("Die TwitchLoop", boss.animation.clip.name);
		Assert.Single(said.Split('\n'), l => l == Achievement + "CHICKEN");  // one death, however long the fade into Die
		Assert.True(Sys.GetPlayerController().IsAlive());
		Assert.Equal(Scorer.GetChickensKilled(), Persistent.totalScore.chickens);
		Assert.True(Persistent.totalScore.roundScore > 0);  // the boss's damage, shot without a pause, rolled in before the end
		int money = Ud.bloodMoney;
		Assert.Equal(money + Persistent.totalScore.totalRoundScore + 1500, ToScore());  // the direct start's 10 minutes at 150 a minute
		Assert.Empty(Engine.Exceptions);
	}

	// FLSystem.KillChicken counts each chicken once, on the posts or loose; ChickenLevel brings the boss only when every chicken of
	// its groups is dead, the loose ones aside.
	[Fact]
	public void TheBossComesWhenTheLastGroupChickenDiesAndEachChickenCountsOnce()
	{
		Player.Boot("Chickens");
		Player.Wait(3);
		// Chickens are found by tag on their renderers, both those on the posts and the loose
		// ones.
		List<GameObject> chickens = UnityEngine.Object.FindObjectsOfType(typeof(MeshRenderer)).Select(r => ((MeshRenderer) r).gameObject).Where(g => g.tag == "Chicken").ToList();
		Assert.Equal(8, chickens.Count);
		// Every chicken but the farthest one on its post: 7 of the 8.
		foreach (GameObject c in chickens.Where(c => c.transform.position.z > -15))
		{
			Sys.HandleDamage(c, 100, FLSystem.DMG_SPLASH_EGG, Vector3.up);
			Sys.HandleDamage(c, 100, FLSystem.DMG_SPLASH_EGG, Vector3.up);  // dead already
		}
		Player.Frames(2);
		// Seven and not fourteen, because the second hit on each dead chicken counts nothing.
		Assert.Equal(7, Scorer.GetChickensKilled());
		Assert.False(Level.chickenBoss.active);  // the farthest one on its post is left
		Player.Hold("Fire1", 1);
		Player.Frames(1);
		Assert.Equal(8, Scorer.GetChickensKilled());
		Assert.True(Level.chickenBoss.active);
	}

	// ChickenBossScript's attacks: its bullets, then its eggs' blasts (which kill the loose chickens too) bring down a player who doesn't
	// shoot back: the round is lost, the boss alive.
	[Fact]
	public void TheBossesBulletsAndEggsKillAPlayerWhoDoesNotShootBack()
	{
		Player.Boot("Chickens");
		Player.Wait(3);
		Player.Hold("Fire1", 3);
		ChickenBossScript boss = (ChickenBossScript) Level.chickenBoss.GetComponent(typeof(ChickenBossScript));
		Player.Wait(10);
		// Hit, but still alive.
		Assert.InRange(Sys.GetPlayerController().GetHitPoints(), 1, 90);  // its bullets
		Assert.Equal(5, Scorer.GetChickensKilled());  // no egg has burst yet
		string said = Player.SteamOutput(() => { while (Sys.GetEndSequenceMode() == FLSystem.ESM_INGAME && Time.time < 100) Player.Frames(1); });
		Assert.Equal(8, Scorer.GetChickensKilled());
		Assert.Equal(FLSystem.ESM_LOST, Sys.GetEndSequenceMode());
		Assert.DoesNotContain(Achievement, said);
		Assert.True(boss.IsAlive());
	}

	// XmasLevelInit hands FLSystem the Christmas enemies before the first wave (a headshot blows off the XmasHead), and the mission's
	// game id keeps the music on the Christmas track.
	[Fact]
	public void XmassacreSendsItsOwnEnemiesToTheChristmasMusic()
	{
		Player.Boot("Xmassacre");
		Player.Wait(5);
		EnemyScript first = (EnemyScript) UnityEngine.Object.FindObjectsOfType(typeof(EnemyScript)).First();
		Assert.StartsWith("XmasEnemyAK47", first.name);
		Assert.NotNull(Utils.Find(first.transform, "XmasHead"));
		Player.Hold("Fire1", 2);
		Assert.False(first.IsAlive());
		Assert.Equal(1, Scorer.GetCurrentScoreGroup().numHeadEvents);
		Assert.Null(Utils.Find(first.transform, "XmasHead"));
		Player.Wait(10);  // the Townhall's music has turned to Attack by now
		AudioSource[] music = Persistent.GetInstance().GetComponents(typeof(AudioSource)).Cast<AudioSource>().ToArray();
		// Exactly one music source is playing, and it is the Christmas one.
		Assert.Equal(new[] { "Xmas" }, music.Where(m => m.isPlaying).Select(m => m.clip.name));
		Assert.Empty(Engine.Exceptions);
	}
}

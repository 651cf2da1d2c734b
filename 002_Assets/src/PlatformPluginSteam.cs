/*
 * Steam version of PlatformPlugin: every leaderboard, score, achievement, stat and crash call is
 * passed straight on to SteamPlugin with its arguments unchanged.
 */
using UnityEngine;
using System;

[Serializable]
public class PlatformPluginSteam : PlatformPlugin {
	public override void RequestLeaderboard(String level, int difficulty, bool global) {
		SteamPlugin.RequestLeaderboard(level, difficulty, global);
	}

	/// <summary>
	/// Reads back what SteamPlugin holds; RequestLeaderboard above is the call that asks it for a
	/// given level, difficulty and scope.
	/// </summary>
	public override Leaderboard GetLeaderboard() {
		return SteamPlugin.GetLeaderboard();
	}

	public override void UploadScore(String level, int difficulty, int score) {
		SteamPlugin.UploadScore(level, difficulty, score);
	}

	public override void UnlockAchievement(eAchievement achievement) {
		SteamPlugin.UnlockAchievement(achievement);
	}

	public override int GetStatInt(eStat stat) {
		return SteamPlugin.GetStatInt(stat);
	}

	public override void SetStatInt(eStat stat, int value) {
		SteamPlugin.SetStatInt(stat, value);
	}

	public override void StoreStats() {
		SteamPlugin.StoreStats();
	}

	public override void CrashAndBurn(String msg) {
		SteamPlugin.CrashAndBurn(msg);
	}
}

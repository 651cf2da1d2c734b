/*
 * Supplies a Mac PlatformPlugin whose overrides all do nothing, so scores, achievements, stats and
 * crash messages are dropped and every stat reads as zero.
 */
using UnityEngine;
using System;

[Serializable]
public class PlatformPluginMac : PlatformPlugin {
	public override void UploadScore(String level, int difficulty, int score) {}

	public override void UnlockAchievement(eAchievement achievement) {}

	public override int GetStatInt(eStat stat) {
		return 0;
	}

	public override void SetStatInt(eStat stat, int value) {}

	public override void StoreStats() {}

	public override void CrashAndBurn(String msg) {}
}

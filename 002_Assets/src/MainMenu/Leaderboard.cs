/*
 * Serializable leaderboard data: level, difficulty, global flag, own position and score, entries.
 */
using System;

[Serializable]
public class Leaderboard
{
	public int state;
	public string levelName;
	public int difficulty;
	public bool isGlobal;
	public int myPosition;
	public int myScore;
	public LeaderboardEntry[] entries;
}

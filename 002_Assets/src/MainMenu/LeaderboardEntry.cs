/*
 * One serializable leaderboard row: its position, name and score.
 */
using System;

[Serializable]
public class LeaderboardEntry
{
	public int position;
	public string name;
	public int score;
}

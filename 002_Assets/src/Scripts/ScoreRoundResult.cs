/*
 * Holds one score line for a round; currentScore starts at zero while finalScore keeps the given
 * score.
 */
using UnityEngine;

[System.Serializable]
public class ScoreRoundResult {
	public string description;
	public int finalScore;
	public int currentScore;
	public int multiplier;
	
	public SoundDesc sound;
	
	public ScoreRoundResult(string description, int score, int multiplier, SoundDesc sound) {
		this.description = description;
		this.finalScore = score;
		this.currentScore = 0;
		this.multiplier = multiplier;
		this.sound = sound;
	}
}

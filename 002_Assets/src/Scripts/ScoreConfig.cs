/*
 * Serializable layout settings for a score screen: rectangles, styles and a color for a round
 * score window, a round money window and a done button.
 */
using UnityEngine;

[System.Serializable]
[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public class ScoreConfig {
	public Vector2[] backgroundStripePositions = null;
	public Rect doneButtonRect = new Rect(560, 360, 70, 28);
	
	public GUIStyle windowStyle = null;
	
	/// <summary>
	/// Both windows share x 120 and width 400; the score window spans y 60 to 260 and the money
	/// window y 250 to 400.
	/// </summary>
	public Rect roundScoreWindowRect = new Rect(120, 60, 400, 200);
	public Rect roundMoneyWindowRect = new Rect(120, 250, 400, 150);
	
	public GUIStyle roundScoresStyle = null;
	
	/// <summary>
	/// Row columns all sit at y 30 with width 150, starting at x 30, 100, 200 and 255 in field
	/// order.
	/// </summary>
	public Rect roundScoresDescriptionRect = new Rect(30, 30, 150, 17);
	public Rect roundScoresScoreRect = new Rect(100, 30, 150, 17);
	public Rect roundScoresMultiplierRect = new Rect(255, 30, 150, 17);
	public Rect roundScoresTotalRect = new Rect(200, 30, 150, 17);
	public int  roundScoresOffsets = 20;
	
	/// <summary>
	/// Opaque green by default (RGBA 0, 1, 0, 1).
	/// </summary>
	public Color roundScoresMultiplierColor = new Color(0, 1, 0, 1);
	
	public GUIStyle roundScoreLabelStyle = null;
	
	public Rect roundScoreLabelRect = new Rect(0, 128, 400, 18);
	
	public GUIStyle roundScoreStyle = null;
	
	public Rect roundScoreRect = new Rect(0, 145, 400, 30);
	
	public GUIStyle roundMoneyLabelStyle = null;
	public GUIStyle roundMoneyStyle = null;
	public Rect roundMoneyScoreBonusLabelRect = new Rect(25, 20, 150, 20);
	public Rect roundMoneyScoreBonusRect = new Rect(12, 42, 175, 23);
	public Rect roundMoneyCompletionBonusLabelRect = new Rect(200, 23, 175, 15);
	public Rect roundMoneyCompletionBonusRect = new Rect(200, 42, 175, 23);
	public Rect roundMoneyTotalMoneyLabelRect = new Rect(100, 71, 175, 25);
	public Rect roundMoneyTotalMoneyRect = new Rect(100, 95, 175, 28);
}

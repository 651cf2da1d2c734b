/*
 * Serializable layout and style settings for a highscore screen: two pickers with previous/next
 * buttons, rank and score readouts, a local-score toggle, a three-column score table with an
 * alternating row texture, and a back button. It holds data only and has no methods.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class HighscoreMenuConfig {	
	public Vector2[] backgroundStripePositions;
	
	public GUIStyle previousPickerButtonStyle;
	public GUIStyle nextPickerButtonStyle;
	public GUIStyle previousPickerButtonStyleDisabled;
	public GUIStyle nextPickerButtonStyleDisabled;
	/// <summary>
	/// The default x values of -15 and 135 sit just outside a 0 to 135 span, which matches the 135
	/// width of the picker rects.
	/// </summary>
	public Rect	previousPickerButtonRect = new Rect(-15, 5, 16, 32);
	public Rect	nextPickerButtonRect = new Rect(135, 5, 16, 32);
	
	public GUIStyle pickerStyle;
	public GUIStyle pickerLabelsStyle;
	public Rect	missionPickerLabelRect = new Rect(470, 100, 135, 20);
	public Rect	missionPickerRect = new Rect(470, 115, 135, 40);
	
	public Rect difficultyPickerLabelRect = new Rect(470, 150, 135, 20);
	public Rect	difficultyPickerRect = new Rect(470, 172, 135, 40);
	
	public Rect	yourRankLabelRect = new Rect(470, 172, 135, 40);
	public Rect	yourRankRect = new Rect(470, 231, 135, 40);
	
	public Rect	yourHighscoreLabelRect = new Rect(470, 216, 135, 20);
	public Rect	yourHighscoreRect = new Rect(470, 231, 135, 40);

	public GUIStyle yourHighScoreStyle;

	public Rect	localScoreLabelRect = new Rect(470, 278, 135, 20);
	public Rect	localScoreToggleRect = new Rect(470, 293, 135, 40);
	public GUIStyle toggleStyle;

	public GUIStyle boxStyle;
	/// <summary>
	/// Rects with no initializer default to all zeros until they are set in the editor.
	/// </summary>
	public Rect	highscoreRect;
	public Rect	highscoreInfoRect;
	public GUIStyle highscoreLabelStyle;
	
	public Texture2D alternateRowTexture;
	public Rect	rowRect;
	
	public Rect	column1Rect;
	public Rect	column2Rect;
	public Rect	column3Rect;
	
	public GUIStyle column1Style;
	public GUIStyle column2Style;
	public GUIStyle column3Style;
	
	public Rect	backButtonRect;
}

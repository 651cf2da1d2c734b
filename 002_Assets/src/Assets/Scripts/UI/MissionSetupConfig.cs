/*
 * Holds the layout of a mission setup screen: a mission picture and officer portrait, a briefing
 * area, and four labelled value boxes (threat level, duration, cost, reward) with previous/next
 * picker buttons, plus back and play buttons. Every Rect default is in Unity's (x, y, width,
 * height) form, and the styles and texture have no default here.
 */
using UnityEngine;

[System.Serializable]
[Editor]
public class MissionSetupConfig
{
    public Vector2[] backgroundStripePositions;
    
    public Rect missionPictureRect = new Rect(45, 90, 326, 238);
    public Rect officerRect = new Rect(160, 145, 256, 256);
    public Texture2D officer;
    
    public Rect missionBriefingRect = new Rect(60, 288, 326, 80);
    
    public GUIStyle missionBriefingStyle;
    public GUIStyle settingsLabelStyle;
    
    /// <summary>
    /// Each label rect starts above its value rect and overlaps it slightly, e.g. the threat level
    /// label spans y 100 to 120 while its value box starts at y 116.
    /// </summary>
    public Rect threatLevelLabelRect = new Rect(460, 100, 150, 20);
    public Rect threatLevelRect = new Rect(460, 116, 150, 40);
    
    public Rect durationLabelRect = new Rect(460, 157, 150, 20);
    public Rect durationRect = new Rect(460, 174, 150, 40);
    
    /// <summary>
    /// The cost label is 17 high instead of 20, so it spans y 211 to 228 and meets the cost box at
    /// y 226.
    /// </summary>
    public Rect costLabelRect = new Rect(460, 211, 150, 17);
    public Rect costRect = new Rect(460, 226, 150, 40);
    
    public Rect missionRewardLabelRect = new Rect(460, 266, 150, 20);
    public Rect missionRewardRect = new Rect(460, 283, 150, 40);
    
    public GUIStyle previousPickerButtonStyle;
    public GUIStyle nextPickerButtonStyle;
    
    public GUIStyle previousPickerButtonStyleDisabled;
    public GUIStyle nextPickerButtonStyleDisabled;
    
    public Rect previousPickerButtonRect = new Rect(-10, 4, 16, 32);
    public Rect nextPickerButtonRect = new Rect(145, 4, 16, 32);

    public GUIStyle threatLevelStyle;
    public GUIStyle durationStyle;
    public GUIStyle costStyle;
    public GUIStyle missionRewardStyle;
    
    /// <summary>
    /// The back button spans x 470 to 530 and the play button starts 20 units later at x 550.
    /// </summary>
    public Rect backButtonRect = new Rect(470, 360, 60, 30);
    public Rect playButtonRect = new Rect(550, 360, 60, 30);

    public int steamOffsetY = 58;
}

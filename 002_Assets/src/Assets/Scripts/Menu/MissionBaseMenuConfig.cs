/*
 * Inspector-editable layout for the mission base menus: GUI styles, textures and screen rectangles
 * for the title, level bar, money display, Get More button and tooltip. The rect defaults are
 * pixel positions and sizes (x, y, width, height) that inspector values override.
 */
using System;
using UnityEngine;

[Serializable]
[EditorAttribute]
public class MissionBaseMenuConfig : MonoBehaviour {
    public GUIStyle boxStyle;
    public Texture2D background;
    public Texture2D backgroundStripe;
    public GUIStyle titleStyle;
    public Rect titleRect = new Rect(21, 34, 400, 30);

    public GUIStyle levelTitleLabelStyle;
    public GUIStyle levelLabelStyle;
    public Texture2D levelBarTexture;
    public Texture2D levelBarContentsTexture;
    public Texture2D levelMenuTexture;
    public Rect xpLabelRect = new Rect(372, 28, 20, 12);
    public Rect levelBarTitleLabelRect = new Rect(372, 0, 110, 21);
    public Rect levelBarTitleRect = new Rect(372, 11, 110, 21);
    public Rect levelBarRect = new Rect(399, 35, 92, 5);
    public Vector4 levelBarBorder = new Vector4(1, 1, 1, 1);
    public Rect levelMenuRect = new Rect(493, 2, 46, 48);
    public Rect levelMenuTextRect = new Rect(495, 19, 43, 25);
    
    public GUIStyle bloodMoneyStyle;
    public Rect bloodMoneyRect = new Rect(537, 34, 100, 21);
    public int bloodMoneySteamOffsetY = -20;
    public Rect hollowPointsPointsRect = new Rect(562, 13, 21, 20);
    public Rect getMoreButtonRect = new Rect(523, 8, 128, 32);
    public GUIStyle getMoreButtonStyle;
    public Rect getMoreLabelRect = new Rect(583, 13, 48, 20);
    
    /// <summary>
    /// Also read by LanguagePopup, which fetches this component from the Persistent instance to
    /// style its Back and Save buttons.
    /// </summary>
    public GUIStyle buttonStyle;
    public GUIStyle tooltipLabelStyle;
    /// <summary>
    /// Default of 350 by 16 pixels at (20, 366), a single line near the lower left.
    /// </summary>
    public Rect tooltipRect = new Rect(20, 366, 350, 16);
}

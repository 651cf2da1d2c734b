/*
 * Serializable data with default styles, rectangles and texture placement for an item-buying popup
 * window. The window has a name, a texture, a hollow points icon and count, money text and two
 * buttons.
 */
using UnityEngine;

[System.Serializable]
[Editor]
public class ItemBuyPopupConfig
{
    public GUIStyle windowStyle;
    public Rect windowRect = new Rect(175, 55, 290, 290);
    
    public GUIStyle nameStyle;
    /// <summary>
    /// Its 290 width equals windowRect's width, as does moneyRect's.
    /// </summary>
    public Rect nameRect = new Rect(0, 24, 290, 28);

    public int textureTop = 16;
    public int textureLeft = 0;

    public Vector2 textureSize = new Vector2(128, 128);

    public Texture2D hollowPointsTexture;
    
    public GUIStyle hollowPointsStyle;
    public Rect hollowPointsRect = new Rect(128, 141, 32, 32);
    /// <summary>
    /// Starts 18 pixels right of hollowPointsRect's x of 128.
    /// </summary>
    public Rect hollowPointsTextRect = new Rect(146, 142, 25, 30);

    public GUIStyle moneyStyle;
    public GUIStyle descriptionStyle;
    
    public GUIStyle buttonStyle;
    
    public Rect moneyRect = new Rect(0, 144, 290, 27);
    /// <summary>
    /// Each button is 90 wide: the first covers x 52 to 142 and the second 152 to 242, leaving a
    /// 10-pixel gap.
    /// </summary>
    public Rect firstButtonRect = new Rect(52, 230, 90, 25);
    public Rect secondButtonRect = new Rect(152, 230, 90, 25);

    public int firstButtonRectSteamOffsetXWhenUnavailable = 30;
}

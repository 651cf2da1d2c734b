/*
 * Serializable data with default GUI rectangles, styles and textures for a credits popup. The
 * popup has a main window with two texture, label and button rows, a Done button, and a separate
 * confirmation window with text and Cancel and OK buttons. All Rect values are x, y, width,
 * height.
 */
using UnityEngine;

[System.Serializable]
[Editor]
public class CreditsPopupConfig
{
    public Rect windowRect = new Rect(120, 50, 400, 240);
    
    public GUIStyle windowStyle;
    
    public Rect hollowPointsTextureRect = new Rect(20, 20, 128, 128);
    public Texture2D hollowPointsTexture;
    
    public Rect hollowPointsLabelRect = new Rect(0, 20, 400, 22);
    public GUIStyle labelStyle;

    public int labelButtonSpacer = 10;
    
    public Rect hollowPointsButtonRect = new Rect(50, 50, 300, 34);
    
    public GUIStyle buttonStyle;
    
    public Rect convertHollowPointsTextureRect = new Rect(20, 120, 128, 128);
    public Texture2D convertHollowPointsTexture;
    
    public Rect convertHollowPointsLabelRect = new Rect(0, 100, 400, 22);
    
    public Rect convertHollowPointsButtonRect = new Rect(50, 130, 300, 34);
    
    /// <summary>
    /// An x of 162.5 plus half the 75 width gives 200, which is half of windowRect's 400-pixel
    /// width.
    /// </summary>
    public Rect doneButtonRect = new Rect(162.5f, 175, 75, 34);
    
    public Rect confirmWindowRect = new Rect(200, 100, 240, 200);
    
    public Rect confirmTextRect = new Rect(0, 50, 240, 100);

    /// <summary>
    /// Cancel spans x 50 to 125 and OK spans 150 to 225, both inside confirmWindowRect's 240-pixel
    /// width.
    /// </summary>
    public Rect confirmCancelButtonRect = new Rect(50, 150, 75, 34);
    public Rect confirmOKButtonRect = new Rect(150, 150, 75, 34);
}

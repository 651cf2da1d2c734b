/*
 * Serializable data with default layout for a weapon-buying popup. It covers texture placement,
 * the description, an ammo label with a color for zero ammo, stats rows with a name and a bar
 * texture, and an ammo-purchase text field with up and down buttons.
 */
using UnityEngine;

[System.Serializable]
[Editor]
public class WeaponBuyPopupConfig
{
    public int textureTop = 16;
    public int textureLeft = 0;
    
    public Vector2 textureSize = new Vector2(128, 128);
    public Rect descriptionRect = new Rect(0, 178, 290, 35);

    public GUIStyle ammoStyle;
    public Rect ammoRect = new Rect(100, 55, 50, 19);
    public Color ammoZeroColor = new Color(255, 0, 0);

    public GUIStyle statsNameStyle;
    public int statsOffset = 11;
    public Rect statsNameRect = new Rect(55, 107, 68, 13);
    
    public Texture2D weaponStatsBarTexture;    
    public Texture2D weaponStatsBarContentsTexture;
    /// <summary>
    /// Starts at y 108, one below statsNameRect's 107, and at x 125, two past that rectangle's
    /// right edge at 123.
    /// </summary>
    public Rect weaponStatsBarRect = new Rect(125, 108, 100, 10);

    public Vector4 weaponStatsBarBorder = new Vector4(2, 2, 2, 2);
    
    public Rect buyAmmoTextRect = new Rect(22, 185, 175, 25);
    public Rect buyAmmoRect = new Rect(164, 185, 50, 25);

    /// <summary>
    /// The negative y puts the up button above its origin, spanning y -9 to 15, while the down
    /// button spans 13 to 36.
    /// </summary>
    public Rect buyAmmoButtonUpRect = new Rect(47, -9, 33, 24);
    public Rect buyAmmoButtonDownRect = new Rect(47, 13, 33, 23);
    
    public GUIStyle buyAmmoTextfieldStyle;
    public GUIStyle buyAmmoButtonUpStyle;
    public GUIStyle buyAmmoButtonDownStyle;
}

/*
 * Adds to BuyableCellConfig the layout of a weapon shop made of three rows (primary, secondary and
 * special), each with a label, previous/next buttons and cells showing a weapon image, description
 * and ammo count, plus equip, buy-ammo and done buttons along the bottom.
 */
using UnityEngine;

[System.Serializable]
[Editor]
public class WeaponBuyConfig : BuyableCellConfig
{
    public GUIStyle defaultLabelStyle;

    public Rect primaryLabelRect = new Rect(32, 105, 100, 20);
    public Rect secondaryLabelRect = new Rect(5, 198, 100, 20);
    public Rect specialLabelRect = new Rect(36, 289, 100, 20);

    /// <summary>
    /// The rows start at y 64, 157 and 248 but are each 100 high, so each row overlaps the next by
    /// 7 to 9 units.
    /// </summary>
    public Rect primaryRowRect = new Rect(110, 64, 520, 100);
    public Rect secondaryRowRect = new Rect(110, 157, 520, 100);
    public Rect specialRowRect = new Rect(110, 248, 520, 100);

    /// <summary>
    /// Four cells of the 128-wide cellWeaponSize take 512 of the 520-unit row width.
    /// </summary>
    public int rowCellsVisible = 4;

    public Vector2[] backgroundStripePositions;
    
    public GUIStyle previousButtonStyle;
    public GUIStyle nextButtonStyle;
    
    public GUIStyle previousButtonStyleDisabled;
    public GUIStyle nextButtonStyleDisabled;
    
    public GUIStyle rowLabelStyle;
    
    public Vector2 cellWeaponSize = new Vector2(128, 128);
    public Rect cellDescriptionRect = new Rect(0, 97, 128, 20);
    public Rect cellAmmoRect = new Rect(7, 4, 92, 19);
    /// <summary>
    /// Pure red, with alpha left at the Color constructor's value of 1.
    /// </summary>
    public Color cellAmmoZeroColor = new Color(1, 0, 0);

    public Color equipButtonTextColor = new Color(1.0f, 0.5f, 0.0f, 1.0f); 

	/// <summary>
	/// The three bottom buttons span x 392 to 454, 460 to 570 and 576 to 636, leaving a 6-unit gap
	/// between each.
	/// </summary>
	public Rect equipButtonRect = new Rect(392, 362, 62, 30);
	public Rect buyAmmoButtonRect = new Rect(460, 362, 110, 30);
    public Rect doneButtonRect = new Rect(576, 362, 60, 30);

    public Texture2D overlayTexture;
}

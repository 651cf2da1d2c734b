/*
 * Holds the layout and styling of a character customisation menu as one serializable object. It
 * has screen rectangles for labels, item rows, descriptions and buttons, plus GUI styles for the
 * rotate, previous and next controls. The skin, outfit, helmet and accessory rows each have a
 * visible cell count and a texture size. It has no behaviour beyond field defaults and a
 * constructor. Values saved on the hosting object replace these defaults when Unity deserializes
 * it.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class CharacterMenuConfig {
	public Vector2[] backgroundStripePositions;
	/// <summary>
	/// Rect arguments are x, y, width and height.
	/// </summary>
	public Rect characterRect = new Rect(10.5f, 65, 256, 256);
	public RenderTexture menuCharacterTexture;
	public GUIStyle previousButtonStyle;
	public GUIStyle nextButtonStyle;
	public GUIStyle previousButtonStyleDisabled;
	public GUIStyle nextButtonStyleDisabled;
	public float characterRotationSpeed = 60f;
	/// <summary>
	/// Has no field initializer; the constructor sets it to 30.
	/// </summary>
	public int characterRotationStep;
	public Rect characterRotateLeftRect = new Rect(56, 315, 16, 32);
	public Rect characterRotateLabelRect = new Rect(88, 315, 100, 30);
	public Rect characterRotateRightRect = new Rect(187, 315, 16, 32);
	
	public GUIStyle rotateLabelStyle;
	public GUIStyle rowLabelStyle;
		
	//items
	public Rect skinLabelRect = new Rect(276, 48, 100, 30);
	public Rect skinRowRect = new Rect(250, 80, 380, 30);
	/// <summary>
	/// Nine skin cells share a 380-wide row, while the outfit and helmet rows show one cell each.
	/// </summary>
	public int skinCellsVisible = 9;
	public Vector2 skinTextureSize = new Vector2(32, 32);
	public Rect skinDescriptionRect = new Rect(12.5f, 60, 100, 20);

	public Rect outfitLabelRect = new Rect(276, 120, 100, 30);
	public Rect outfitRowRect = new Rect(250, 150, 155, 50);
	public int outfitCellsVisible = 1;
	public Vector2 outfitTextureSize = new Vector2(128, 64);
	public Rect outfitDescriptionRect = new Rect(12.5f, 60, 100, 20);

	public Rect helmetLabelRect = new Rect(503, 120, 100, 30);
	public Rect helmetRowRect = new Rect(476, 150, 155, 50);
	public int helmetCellsVisible = 1;
	public Vector2 helmetTextureSize = new Vector2(128, 64);
	
	public Rect accessoriesLabelRect = new Rect(275, 228, 200, 30);
	public Rect accessoriesRowRect = new Rect(250, 278, 380, 30);
	public int accessoriesCellsVisible = 3;
	/// <summary>
	/// Accessory cells are 108 by 72, smaller than their 128 by 128 textures.
	/// </summary>
	public Vector2 accessoriesCellSize = new Vector2(108, 72);
	public Vector2 accessoriesTextureSize = new Vector2(128, 128);
	public Rect accessoriesDescriptionRect = new Rect(12.5f, 100, 100, 20);
	
	public Rect accessoryCellLabelRect = new Rect(8f, 49f, 92f, 19f);
	public GUIStyle accessoryCellLabelStyle;
	
	/// <summary>
	/// Written as offsets, this places the button at x 576, y 362.
	/// </summary>
	public Rect doneButtonRect = new Rect(2+574, 2+360, 60, 30);
	public Rect buyButtonRect = new Rect(508, 362, 62, 30);
	public Rect equipButtonRect = new Rect(440, 362, 62, 30);
	
	/// <summary>
	/// Orange, full opacity (red 1, green 0.5, blue 0).
	/// </summary>
	public Color equipButtonTextColor = new Color(1.0f, 0.5f, 0.0f, 1.0f);

	public Texture2D overlayTexture;

	
	public CharacterMenuConfig(){		
		characterRotationStep = 30;
	}
}

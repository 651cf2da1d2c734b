/*
 * Serializable layout and texture set shared by buy cells of one kind. Its rects are pixel offsets
 * added to the cell's origin when drawn, cellSize becomes the cell's width and height, and the
 * equipped and non-equipped textures are copied into each cell's button backgrounds. Validate
 * checks the ten texture fields in a fixed order and throws on the first missing one, naming it in
 * the message.
 */
using System;
using UnityEngine;

[System.Serializable, Editor]
public class BuyableCellConfig {
	public Rect cellNotAvailableLabelRect = new Rect(8, 19, 92, 33);
	public GUIStyle cellNotAvailableLabelStyle;
	public Vector2 cellSize = new Vector2(108, 72);
	public Rect cellNameRect = new Rect(8, 49, 92, 19);
	public GUIStyle cellLabelStyle;
	public GUIStyle cellButtonStyle;
	public GUIStyle cellDescriptionStyle;
	public Texture2D cellNotAvailableTexture = null;
	public Rect cellHollowPointRect = new Rect(75, 41, 32, 32);
	public Rect cellHollowPointTextRect = new Rect(65, 45, 50, 24);
	/// <summary>
	/// The negative y places the buy icon 2 pixels above the cell's top edge; x 73 plus width 40
	/// ends at 113, which overhangs the 108-pixel cell by 5 pixels on the right.
	/// </summary>
	public Rect cellBuyIconRect = new Rect(73, -2, 40, 22);
	public Texture2D hollowPointTexture = null;
	public Texture2D buyIconEnabled = null;
	public Texture2D buyIconDisabled = null;
	public Texture2D nonEquippedDefaultTex = null;
	public Texture2D nonEquippedHoverTex = null;
	public Texture2D nonEquippedSelectedTex = null;
	public Texture2D equippedDefaultTex = null;
	public Texture2D equippedHoverTex = null;
	public Texture2D equippedSelectedTex = null;

   /// <summary>
   /// Uses Unity's object truth test, which is also false for a destroyed texture, not only for
   /// null.
   /// </summary>
   public void Validate() {
		if (!nonEquippedDefaultTex) {
			throw new Exception("Please add a nonEquippedDefaultTex!");
		};
		if (!nonEquippedHoverTex) {
			throw new Exception("Please add a nonEquippedHoverTex!");
		};
		if (!nonEquippedSelectedTex) {
			throw new Exception("Please add a nonEquippedSelectedTex!");
		};
		if (!equippedDefaultTex) {
			throw new Exception("Please add a equippedDefaultTex!");
		};
		if (!equippedHoverTex) {
			throw new Exception("Please add a equippedHoverTex!");
		};
		if (!equippedSelectedTex) {
			throw new Exception("Please add a equippedSelectedTex!");
		};
		if (!buyIconEnabled) {
			throw new Exception("Please add a buyIconEnabled!");
		};
		if (!buyIconDisabled) {
			throw new Exception("Please add a buyIconDisabled!");
		};
		if (!hollowPointTexture) {
			throw new Exception("Please add a hollowPointTexture!");
		};
		if (!cellNotAvailableTexture) {
			throw new Exception("Please add a cellNotAvailableTexture!");
		};
   }
}

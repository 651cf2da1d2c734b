/*
 * Adds an equipped flag to the clickable cell. Before each base draw it rewrites all four
 * backgrounds of the button style from a set of six equipped and non-equipped textures.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EquippableCell : CompoundTextureWithDescription {
	protected bool equipped = false;
	private CellEquippedTexturesConfig equippedTexturesConfig = null;

	public EquippableCell(string id, Texture2D texture, string description, GUIStyle descriptionStyle, GUIStyle buttonStyle, CellEquippedTexturesConfig equippedTexturesConfig) : base(id, texture, description, descriptionStyle, buttonStyle) {
		this.equippedTexturesConfig = equippedTexturesConfig;
	}

	public bool IsEquipped() {
		return equipped;
	}

	public void SetEquipped(bool equipped) {
		this.equipped = equipped;
	}

	/// <summary>
	/// All four states are rewritten on every call because one GUIStyle can be shared by many
	/// cells, as the buy cells share their config's style. The base then copies active (when
	/// selected) or focused (otherwise) into normal; for example, an equipped and selected cell
	/// ends up with equippedSelectedTex as its normal background.
	/// </summary>
	public override void Draw(Rect rect, Rect textureRect, Rect descriptionRect) {
		if (equipped) {
			buttonStyle.normal.background = equippedTexturesConfig.equippedDefaultTex;
			buttonStyle.hover.background = !selected ? equippedTexturesConfig.equippedHoverTex : equippedTexturesConfig.equippedSelectedTex;
			buttonStyle.active.background = equippedTexturesConfig.equippedSelectedTex;
			buttonStyle.focused.background = equippedTexturesConfig.equippedDefaultTex;
		}
		else {
			buttonStyle.normal.background = equippedTexturesConfig.nonEquippedDefaultTex;
			if (texture != null) {
				buttonStyle.hover.background = !selected ? equippedTexturesConfig.nonEquippedHoverTex : equippedTexturesConfig.nonEquippedSelectedTex;
				buttonStyle.active.background = equippedTexturesConfig.nonEquippedSelectedTex;
				buttonStyle.focused.background = equippedTexturesConfig.nonEquippedDefaultTex;
			}
			else {
				buttonStyle.hover.background = equippedTexturesConfig.nonEquippedDefaultTex;
				buttonStyle.active.background = equippedTexturesConfig.nonEquippedDefaultTex;
				buttonStyle.focused.background = equippedTexturesConfig.nonEquippedDefaultTex;
			};
		};
		base.Draw(rect, textureRect, descriptionRect);
	}
}

/*
 * Base clickable cell drawn with immediate-mode GUI: a button labelled with the id, an optional
 * texture drawn over it, and a description label.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CompoundTextureWithDescription {
	protected int width = 128;
	protected int height = 128;
	protected string id;
	protected bool selected = false;
	protected bool clicked = false;
	protected Texture2D texture;
	private string description;
	private GUIStyle descriptionStyle;
	protected GUIStyle buttonStyle;

	public CompoundTextureWithDescription(string id, Texture2D texture, string description, GUIStyle descriptionStyle, GUIStyle buttonStyle) {
		this.id = id;
		this.texture = texture;
		this.description = description;
		this.descriptionStyle = descriptionStyle;
		this.buttonStyle = buttonStyle;
	}

	public int GetWidth() {
		return width;
	}

	public int GetHeight() {
		return height;
	}

	public string GetId() {
		return id;
	}

	public void SetSelected(bool selected) {
		this.selected = selected;
	}

	public bool IsSelected() {
		return selected;
	}

	public bool WasClicked() {
		return clicked;
	}

	/// <summary>
	/// clicked is cleared on every call, so WasClicked reports only a press from the latest Draw.
	/// With a texture present, the style's normal background is overwritten with its active
	/// background when selected, or its focused background otherwise. This changes the passed-in
	/// GUIStyle object itself.
	/// </summary>
	public virtual void Draw(Rect rect, Rect textureRect, Rect descriptionRect) {
		clicked = false;
		if (texture != null) {
			if (selected) {
				buttonStyle.normal.background = buttonStyle.active.background;
			}
			else {
				buttonStyle.normal.background = buttonStyle.focused.background;
			};
		};
		if (SGUI.Button(rect, id, buttonStyle)) {
			clicked = true;
		};
		if (texture != null) {
			GUI.DrawTexture(textureRect, texture);
		};
		SGUI.Label(descriptionRect, description, descriptionStyle);
	}
}

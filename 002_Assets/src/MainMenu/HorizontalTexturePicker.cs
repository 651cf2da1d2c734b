/*
 * A horizontal picker that draws the current option's texture between the base class's previous
 * and next buttons, with its translated label placed relative to the picker's rect.
 */
using System;
using UnityEngine;

[Serializable]
public class HorizontalTexturePicker : HorizontalPicker
{
	TexturePickerOption[] textureOptions;

	public HorizontalTexturePicker(TexturePickerOption[] textureOptions, int selectedIndex, GUIStyle previousButtonStyle, GUIStyle nextButtonStyle, GUIStyle previousButtonStyleDisabled, GUIStyle nextButtonStyleDisabled)
		: base(textureOptions, selectedIndex, previousButtonStyle, nextButtonStyle, previousButtonStyleDisabled, nextButtonStyleDisabled)
	{
		this.textureOptions = textureOptions;
		// Checks every option up front and throws, naming the option's string, when a texture is
		// missing.
		foreach(var o in textureOptions)
			if(o.texture == null)
				throw new Exception("Please assign a texture for option " + o.@string);
	}

	public void Draw(Rect rect, Rect previousButtonRect, Rect nextButtonRect, Rect labelRect, GUIStyle labelStyle)
	{
		this.DrawPreviousButton(rect, previousButtonRect);
		GUI.DrawTexture(rect, this.textureOptions[this.currentOptionIndex].texture);

		var labelRectCopy = labelRect;
		// labelRect is relative to rect; for example, a rect at x 100 and a label at x 10 draw at
		// 110.
		labelRectCopy.x += rect.x;
		labelRectCopy.y += rect.y;
		SGUI.Label(labelRectCopy, this.GetTranslatedValue(), labelStyle);

		this.DrawNextButton(rect, nextButtonRect);
	}
}

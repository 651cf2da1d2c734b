/*
 * A horizontal picker for text options: the base class's previous and next buttons sit around a
 * label. The label's colour depends on whether the current option is enabled, and its text is the
 * translated value followed by a postfix. The postfix may itself be translated.
 */
using System;
using UnityEngine;

[Serializable]
public class HorizontalTextPicker : HorizontalPicker
{
	TextPickerOption[] textOptions;

	public HorizontalTextPicker(TextPickerOption[] textOptions, int selectedIndex, GUIStyle previousButtonStyle, GUIStyle nextButtonStyle, GUIStyle previousButtonStyleDisabled, GUIStyle nextButtonStyleDisabled)
		: base(textOptions, selectedIndex, previousButtonStyle, nextButtonStyle, previousButtonStyleDisabled, nextButtonStyleDisabled)
	{
		this.textOptions = textOptions;
	}

	public void Draw(Rect rect, Rect previousButtonRect, Rect nextButtonRect, GUIStyle labelStyle)
	{
		this.DrawPreviousButton(rect, previousButtonRect);

		var oldColor = labelStyle.normal.textColor;
		// The label colour is changed on the shared style only for this label and restored just
		// after, so other users of the style are unaffected.
		labelStyle.normal.textColor = this.textOptions[this.currentOptionIndex].enabled ? this.textOptions[this.currentOptionIndex].color : this.textOptions[this.currentOptionIndex].disabledColor;
		SGUI.Label(rect, this.GetTranslatedValueAndPostfix(), labelStyle);
		labelStyle.normal.textColor = oldColor;

		this.DrawNextButton(rect, nextButtonRect);
	}

	public string GetPostfix()
	{
		return this.textOptions[this.currentOptionIndex].postfix;
	}

	string GetTranslatedValueAndPostfix()
	{
		var text = this.GetTranslatedValue();

		// With a non-empty prefix, prefix plus postfix forms a language key whose translation
		// follows a space; for example, "UNIT_" with "KM" looks up "UNIT_KM". Otherwise the raw
		// postfix is appended with no space.
		if(this.textOptions[this.currentOptionIndex].postFixTranslationPrefix.Length > 0)
			text += " " + Language.Get(this.textOptions[this.currentOptionIndex].postFixTranslationPrefix + this.GetPostfix());
		else
			text += this.GetPostfix();

		return text;
	}
}

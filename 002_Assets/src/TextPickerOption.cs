/*
 * Picker option with a text postfix, its translation prefix, and normal and grey disabled colors.
 */
using System;
using UnityEngine;

[System.Serializable, Editor]
public class TextPickerOption : PickerOption {
	public string postfix = string.Empty;
	public string postFixTranslationPrefix = string.Empty;
	public Color color;
	public Color disabledColor = new Color(0.4f, 0.4f, 0.4f);
}

/*
 * Left/right selector over a fixed array of options. The index starts at the caller-given value
 * and is moved by the arrow buttons or by name; each move reports the current option string to an
 * optional Boo callable. The arrow helpers take the picker's rect and a button rect relative to
 * it, and offer a step only toward a neighbour that exists and is enabled. The array must be
 * non-empty and the start index in range, since GetValue indexes it directly.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class HorizontalPicker {
	protected PickerOption[] options;
	protected int currentOptionIndex;
	private GUIStyle previousButtonStyle;
	private GUIStyle nextButtonStyle;
	private GUIStyle previousButtonStyleDisabled;
	private GUIStyle nextButtonStyleDisabled;
	private ICallable pickedOptionCallback;

	public HorizontalPicker(PickerOption[] options, int selectedIndex, GUIStyle previousButtonStyle, GUIStyle nextButtonStyle, GUIStyle previousButtonStyleDisabled, GUIStyle nextButtonStyleDisabled) {
		this.options = options;
		this.previousButtonStyle = previousButtonStyle;
		this.nextButtonStyle = nextButtonStyle;
		this.previousButtonStyleDisabled = previousButtonStyleDisabled;
		this.nextButtonStyleDisabled = nextButtonStyleDisabled;
		currentOptionIndex = selectedIndex;
	}

	public void SelectPreviousOption() {
		// Clamped at the first option: at index 0 the index stays put, but the callback still
		// fires with the same value.
		currentOptionIndex = ((currentOptionIndex == 0) ? 0 : (currentOptionIndex - 1));
		if (pickedOptionCallback != null) {
			pickedOptionCallback.Call(new object[] { GetValue() });
		};
	}

	public void SelectNextOption() {
		// Clamped at the last option: with 4 options, index 3 stays 3 and the callback still
		// fires.
		currentOptionIndex = ((currentOptionIndex == (options.Length - 1)) ? currentOptionIndex : (currentOptionIndex + 1));
		if (pickedOptionCallback != null) {
			pickedOptionCallback.Call(new object[] { GetValue() });
		};
	}

	public void SelectOption(string option) {
		// Every matching entry sets the index and fires the callback, so with duplicate strings
		// the last match wins after several calls. No match leaves the index unchanged and calls
		// nothing.
		for (int i = 0; i < options.Length; ++i) {
			if (options[i].@string == option) {
				currentOptionIndex = i;
				if (pickedOptionCallback != null) {
					pickedOptionCallback.Call(new object[] { GetValue() });
				};
			};
		};
	}

	protected void DrawPreviousButton(Rect rect, Rect buttonRect) {
		Rect localRect = buttonRect;
		localRect.x += rect.x;
		localRect.y += rect.y;
		if ((currentOptionIndex > 0) && options[currentOptionIndex - 1].enabled) {
			// The tooltip text is attached only while the select sound is not playing; a click
			// moves the index before the sound starts.
			if (GUI.Button(localRect, Sounds.PlayerIsPlaying(MenuSounds.instance.select) ? new GUIContent(string.Empty) : new GUIContent(string.Empty, "HorizontalPickerPreviousButton"), previousButtonStyle)) {
				SelectPreviousOption();
				PlaySelectSound();
			};
		} else {
			// The disabled arrow is still drawn as a button, but its click result is ignored.
			GUI.Button(localRect, string.Empty, previousButtonStyleDisabled);
		};
	}

	protected void DrawNextButton(Rect rect, Rect buttonRect) {
		Rect localRect = buttonRect;
		localRect.x += rect.x;
		localRect.y += rect.y;
		if ((currentOptionIndex < (options.Length - 1)) && options[currentOptionIndex + 1].enabled) {
			if (GUI.Button(localRect, Sounds.PlayerIsPlaying(MenuSounds.instance.select) ? new GUIContent(string.Empty) : new GUIContent(string.Empty, "HorizontalPickerNextButton"), nextButtonStyle)) {
				SelectNextOption();
				PlaySelectSound();
			};
		} else {
			GUI.Button(localRect, string.Empty, nextButtonStyleDisabled);
		};
	}

	public void PlaySelectSound() {
		Sounds.PlayerPlay(MenuSounds.instance.select);
	}

	public int GetCurrentIndex() {
		return currentOptionIndex;
	}

	public bool IsCurrentValueEnabled() {
		return options[currentOptionIndex].enabled;
	}

	public void SetPickedOptionCallback(object pickedOptionCallback) {
		// The argument is converted to ICallable through the Boo runtime's coercion.
		this.pickedOptionCallback = (ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(pickedOptionCallback, typeof(ICallable));
	}

	public string GetValue() {
		return options[currentOptionIndex].@string;
	}

	protected string GetTranslatedValue() {
		// A non-empty prefix turns the value into a translation key by plain concatenation, so
		// prefix MENU_ with value EASY looks up MENU_EASY. An empty prefix shows the raw value.
		if (options[currentOptionIndex].stringTranslationPrefix.Length > 0) {
			return Language.Get(options[currentOptionIndex].stringTranslationPrefix + GetValue());
		}
		else {
			return GetValue();
		};
	}
}

/*
 * Steps through a fixed array of integers with up and down buttons and shows the current value as
 * a culture-formatted label. Only the index changes, and it starts at the first entry. GetValue
 * reads values[index], so the array must not be empty.
 */
using System;
using UnityEngine;

[Serializable]
public class NumericUpAndDown {
	private int[] values;
	private int index = 0;

	public NumericUpAndDown(int[] values) {
		this.values = values;
	}

	public int GetValue() {
		return values[index];
	}

	// upRect and downRect are relative to rect
	public void Draw(Rect rect, GUIStyle textfieldStyle, Rect upRect, Rect downRect, GUIStyle upStyle, GUIStyle downStyle) {
		SGUI.Label(rect, Utils.NumberToString(GetValue()), textfieldStyle);

		bool wasEnabled = GUI.enabled;

		Rect localUpRect = upRect;
		localUpRect.x += rect.x;
		localUpRect.y += rect.y;
		// At the last entry the up button is disabled. The Min clamp also keeps the index in range
		// if a click still gets through.
		if (index >= values.Length - 1)
			GUI.enabled = false;
		// While the select sound is playing, the button gets no tooltip. Otherwise it carries its
		// own tooltip name.
		if (GUI.Button(localUpRect, Sounds.PlayerIsPlaying(MenuSounds.instance.select) ? new GUIContent(string.Empty) : new GUIContent(string.Empty, "NumericUpButton"), upStyle)) {
			index = Mathf.Min(index + 1, values.Length - 1);
			PlaySelectSound();
		}
		// GUI.enabled is restored after each button, so one disabled button does not disable the
		// other or any later controls.
		GUI.enabled = wasEnabled;

		Rect localDownRect = downRect;
		localDownRect.x += rect.x;
		localDownRect.y += rect.y;
		if (index <= 0)
			GUI.enabled = false;
		if (GUI.Button(localDownRect, Sounds.PlayerIsPlaying(MenuSounds.instance.select) ? new GUIContent(string.Empty) : new GUIContent(string.Empty, "NumericDownButton"), downStyle)) {
			index = Mathf.Max(index - 1, 0);
			PlaySelectSound();
		}
		GUI.enabled = wasEnabled;
	}

	void PlaySelectSound() {
		Sounds.PlayerPlay(MenuSounds.instance.select);
	}
}

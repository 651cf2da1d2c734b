/*
 * Mouse settings kept in PlayerPrefs. Validate loads the stored values on its first call, clamps
 * both sensitivities to 0.1 to 5.0 and writes all three back.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Settings {
	public float mouseSensX = 1.0f;
	public float mouseSensY = 1.0f;
	public bool mouseInvertedY = false;

	private bool loaded = false;

	public void SetDefaults() {
		mouseSensX = 1.0f;
		mouseSensY = 1.0f;
		mouseInvertedY = false;
	}

	// Loads the stored values the first time, clamps and stores them.
	public void Validate() {
		// A missing key falls back to the current field value; after the first call the fields are
		// never reloaded.
		if (!loaded) {
			mouseSensX = PlayerPrefs.GetFloat("Settings.mouseSensX", mouseSensX);
			mouseSensY = PlayerPrefs.GetFloat("Settings.mouseSensY", mouseSensY);
			mouseInvertedY = PlayerPrefs.GetInt("Settings.mouseInvertedY", mouseInvertedY ? 1 : 0) != 0;
			loaded = true;
		}
		// For example, a stored 7.5 becomes 5.0, and 0 becomes 0.1.
		mouseSensX = Mathf.Clamp(mouseSensX, 0.1f, 5.0f);
		mouseSensY = Mathf.Clamp(mouseSensY, 0.1f, 5.0f);

		PlayerPrefs.SetFloat("Settings.mouseSensX", mouseSensX);
		PlayerPrefs.SetFloat("Settings.mouseSensY", mouseSensY);
		PlayerPrefs.SetInt("Settings.mouseInvertedY", mouseInvertedY ? 1 : 0);
	}
}

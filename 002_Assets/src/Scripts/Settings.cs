using UnityEngine;
using System;

// The player's options, kept in PlayerPrefs.
[System.Serializable]
public class Settings {
	public float mouseSensX = 1.0f;
	public float mouseSensY = 1.0f;
	public bool mouseInvertedY = false;
	public float musicVolume = 1.0f;

	private bool loaded = false;

	public void SetDefaults() {
		mouseSensX = 1.0f;
		mouseSensY = 1.0f;
		mouseInvertedY = false;
		musicVolume = 1.0f;
	}

	// Loads the stored values the first time, clamps, stores and applies them.
	public void Validate() {
		if (!loaded) {
			mouseSensX = PlayerPrefs.GetFloat("Settings.mouseSensX", mouseSensX);
			mouseSensY = PlayerPrefs.GetFloat("Settings.mouseSensY", mouseSensY);
			mouseInvertedY = PlayerPrefs.GetInt("Settings.mouseInvertedY", mouseInvertedY ? 1 : 0) != 0;
			musicVolume = PlayerPrefs.GetFloat("Settings.musicVolume", musicVolume);
			loaded = true;
		}
		mouseSensX = Mathf.Clamp(mouseSensX, 0.1f, 5.0f);
		mouseSensY = Mathf.Clamp(mouseSensY, 0.1f, 5.0f);
		musicVolume = Mathf.Clamp(musicVolume, 0.0f, 1.0f);

		PlayerPrefs.SetFloat("Settings.mouseSensX", mouseSensX);
		PlayerPrefs.SetFloat("Settings.mouseSensY", mouseSensY);
		PlayerPrefs.SetInt("Settings.mouseInvertedY", mouseInvertedY ? 1 : 0);
		PlayerPrefs.SetFloat("Settings.musicVolume", musicVolume);

		MusicScript music = MusicScript.GetInstance();
		if (music) music.SetVolume(musicVolume);
	}
}

/*
 * Options window that edits the persistent Settings in place, with two mouse sensitivity sliders,
 * an invert-Y toggle, an optional change-language button, and Default and Back buttons. Init must
 * run first: it takes the config and fails at once if the config script or the settings are
 * missing. Draw runs on every GUI pass and draws an open language popup before the options window,
 * whose contents come from the DrawWindow callback. While the popup is open, the window's controls
 * are disabled and the window is not brought to the front. Back validates the settings and sets
 * isDone for the caller.
 */
using System;
using UnityEngine;

[Serializable]
public class OptionsMenu : MissionBaseMenu
{
	/// <summary>
	/// The slider range; Settings.Validate clamps to the same 0.1 to 5.0 with its own literals.
	/// </summary>
	public static float MOUSE_SENSITIVITY_MIN = 0.1f;
	public static float MOUSE_SENSITIVITY_MAX = 5.0f;

	public OptionsMenuConfigScript optionsMenuConfigScript;
	private OptionsMenuConfig optionsMenuConfig;

	// only where the object carries one (the menu scene) and on Steam
	private LanguagePopup languagePopup = null;
	private bool showLanguagePopup = false;

	public override void Init()
	{
		base.Init();

		if (!optionsMenuConfigScript)
			throw new Exception("Please assign a optionsMenuConfigScript!");
		optionsMenuConfig = optionsMenuConfigScript.config;

		if (Persistent.GetInstance().settings == null)
			throw new Exception("Please add settings to the persistent object!");

		// Null when the object carries no LanguagePopup, which hides the language button.
		languagePopup = (LanguagePopup)GetComponent(typeof(LanguagePopup));
		showLanguagePopup = false;

		title = Language.Get("MENU_OPTIONS");
	}

	public override void Reset()
	{
		base.Reset();
		// The popup can only be open if languagePopup was found, so this Reset never runs on null.
		if (showLanguagePopup)
			languagePopup.Reset();
		showLanguagePopup = false;
	}

	bool CanChangeLanguage()
	{
		return languagePopup && Persistent.GetPlatform().IsSteam();
	}

	public override void Draw()
	{
		if (showLanguagePopup)
		{
			languagePopup.Draw();
			if (languagePopup.IsDone())
			{
				languagePopup.Reset();
				showLanguagePopup = false;
			}
		}

		SGUI.Window(MainMenu.WINDOW_ID_OPTIONS_MENU, optionsMenuConfig.optionsMenuRect, DrawWindow, Language.Get("MENU_OPTIONS"), optionsMenuConfig.windowStyle);
		// While the popup is open, the options window stays behind it.
		if (!showLanguagePopup)
			GUI.BringWindowToFront(MainMenu.WINDOW_ID_OPTIONS_MENU);
	}

	// UNITY window functions receive exactly one argument which is the id of the window being drawn.
	private void DrawWindow(int windowId)
	{
		// Every control below is disabled while the popup is open, and the previous GUI.enabled is
		// restored at the end.
		bool wasEnabled = GUI.enabled;
		if (showLanguagePopup)
			GUI.enabled = false;

		Settings settings = Persistent.GetInstance().settings;
		float y = 0;

		// mouse sensitivity sliders
		settings.mouseSensX = DrawSlider(y, Language.Get("MENU_OPTIONS_MOUSE_SENSITIVITY_X"), settings.mouseSensX);
		y += optionsMenuConfig.optionsMenuSliderSpacer;
		settings.mouseSensY = DrawSlider(y, Language.Get("MENU_OPTIONS_MOUSE_SENSITIVITY_Y"), settings.mouseSensY);
		y += optionsMenuConfig.optionsSliderRect.y + optionsMenuConfig.optionsMenuSpacer;

		// invert mouse
		Rect toggleRect = optionsMenuConfig.optionsToggleRect;
		toggleRect.y += y;
		bool inverted = SGUI.Toggle(toggleRect, settings.mouseInvertedY, Language.Get("MENU_OPTIONS_INVERT_MOUSE"), optionsMenuConfig.toggleStyle);
		// Toggle returns the current value on every pass, so the sound plays only on a real
		// change.
		if (inverted != settings.mouseInvertedY)
		{
			settings.mouseInvertedY = inverted;
			PlaySelectSound();
		}
		y += optionsMenuConfig.optionsMenuSpacer;

		// change language
		Rect languageRect = optionsMenuConfig.optionsChangeLanguageButtonRect;
		languageRect.y += y;
		if (CanChangeLanguage())
		{
			if (SGUI.Button(languageRect, Language.Get("MENU_OPTIONS_CHANGE_LANGUAGE"), GetButtonStyle()))
			{
				languagePopup.Reset();
				showLanguagePopup = true;
				PlaySelectSound();
			}
			// Only a shown language button pushes the Default and Back buttons down.
			y += optionsMenuConfig.buttonsOffsetSteam;
		}

		// default (its x is relative to the language button) and back
		Rect defaultRect = optionsMenuConfig.optionsDefaultButtonRect;
		// This offset uses the language button's x even when that button is hidden.
		defaultRect.x += languageRect.x;
		defaultRect.y += y;
		if (SGUI.Button(defaultRect, Language.Get("MENU_OPTIONS_DEFAULT"), GetButtonStyle()))
		{
			settings.SetDefaults();
			// SetDefaults alone does not save anything; Validate writes the defaults to
			// PlayerPrefs.
			settings.Validate();
			PlaySelectSound();
		}

		Rect backRect = optionsMenuConfig.optionsBackButtonRect;
		backRect.y += y;
		if (SGUI.Button(backRect, Language.Get("MENU_BACK"), GetButtonStyle()))
		{
			// Back clamps and saves the values, then tells the caller the menu is finished.
			settings.Validate();
			isDone = true;
			PlaySelectSound();
		}

		UpdateMouseOver();

		GUI.enabled = wasEnabled;
	}

	float DrawSlider(float y, string text, float value)
	{
		Rect labelRect = optionsMenuConfig.optionsLabelRect;
		labelRect.y += y;
		SGUI.Label(labelRect, text, optionsMenuConfig.optionsLabelStyle);

		Rect sliderRect = optionsMenuConfig.optionsSliderRect;
		sliderRect.y += y;
		return GUI.HorizontalSlider(sliderRect, value, MOUSE_SENSITIVITY_MIN, MOUSE_SENSITIVITY_MAX, optionsMenuConfig.sliderStyle, optionsMenuConfig.sliderThumbStyle);
	}
}

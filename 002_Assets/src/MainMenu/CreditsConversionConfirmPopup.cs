/*
 * A confirmation popup for converting hollow points into blood money. Draw shows a front-most
 * window whose text states both amounts, above Cancel and OK buttons. Either button sets IsDone,
 * but only OK sets HasConfirmed, so the caller checks HasConfirmed once IsDone is true. Nothing
 * resets either flag.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CreditsConversionConfirmPopup
{
	CreditsPopupConfig config;

	bool isDone = false;
	bool confirmed = false;

	string lastTooltip = string.Empty;

	public CreditsConversionConfirmPopup(CreditsPopupConfig config)
	{
		this.config = config;
	}

	public bool IsDone()
	{
		return this.isDone;
	}

	public bool HasConfirmed()
	{
		return this.confirmed;
	}

	public void Draw()
	{
		SGUI.Window(MainMenu.WINDOW_ID_CREDITS_CONFIRM_POPUP, this.config.confirmWindowRect, this.DrawWindow, string.Empty, this.config.windowStyle);
		GUI.BringWindowToFront(MainMenu.WINDOW_ID_CREDITS_CONFIRM_POPUP);
	}

	void DrawWindow(int windowId)
	{
		var textArgs = new Hashtable();
		textArgs.Add("HOLLOW_POINTS", CreditsPopup.AMOUNT_CONVERT_HOLLOW_POINTS);
		// The blood money amount is the fixed hollow-point amount times the global conversion
		// factor, for example 100 × 2 = 200.
		textArgs.Add("BLOODMONEY", CreditsPopup.AMOUNT_CONVERT_HOLLOW_POINTS * GameplaySettings.GetGlobals().bloodMoney_conversion);
		SGUI.Label(this.config.confirmTextRect, Utils.SubstituteVariables(Language.Get("CREDITS_POPUP_CONFIRM_CONVERT_HOLLOW_POINTS"), textArgs), this.config.labelStyle);

		if(SGUI.Button(this.config.confirmCancelButtonRect, Language.Get("CREDITS_POPUP_BUTTON_CANCEL"), this.config.buttonStyle))
		{
			this.isDone = true;
			this.PlaySelectSound();
		}

		if(SGUI.Button(this.config.confirmOKButtonRect, Language.Get("CREDITS_POPUP_BUTTON_OK"), this.config.buttonStyle))
		{
			this.confirmed = true;
			this.isDone = true;
			this.PlaySelectSound();
		}

		this.UpdateMouseOver();
	}

	void UpdateMouseOver()
	{
		// Checks only on Repaint, when GUI.tooltip is settled for the pass, and only on a change,
		// so each newly hovered control sounds once.
		if(GUI.enabled && Event.current.type == EventType.Repaint && GUI.tooltip != this.lastTooltip)
		{
			// An empty tooltip or the empty cell name gets no sound, but it still becomes
			// lastTooltip.
			if(GUI.tooltip != string.Empty && GUI.tooltip != HorizontalRow.EMPTY_CELL_NAME)
				this.PlayMouseOverSound();

			this.lastTooltip = GUI.tooltip;
		}
	}

	void PlaySelectSound() { Sounds.PlayerPlay(MenuSounds.instance.select); }
	void PlayMouseOverSound() { Sounds.PlayerPlay(MenuSounds.instance.mouseOver); }
}

/*
 * Runs a main-menu popup that offers to buy hollow points in the amounts set in the gameplay
 * globals, to convert hollow points after a confirmation popup, and to close with a Done button.
 * Init must run first, because Draw throws while the config is unset. Each Draw shows any open
 * confirmation popup before the window. DrawWindow stacks its controls down a running offset and
 * stores the total in contentHeight, which the next Draw uses as the window height. The caller
 * polls IsDone to learn that the player pressed Done.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CreditsPopup
{
	/// <summary>
	/// Hollow points converted per confirmed conversion; the same value fills the convert button
	/// text and is passed to ConvertHollowPoints.
	/// </summary>
	public static int AMOUNT_CONVERT_HOLLOW_POINTS = 1;

	CreditsPopupConfig config;

	bool isDone = false;
	CreditsConversionConfirmPopup confirmPopup;

	/// <summary>
	/// Set by DrawWindow and applied by the following Draw, so the height lags one pass and starts
	/// at zero.
	/// </summary>
	int contentHeight = 0;

	/// <summary>
	/// Tooltip seen on the last repaint, so the mouse-over sound plays once per change rather than
	/// every frame.
	/// </summary>
	string lastTooltip = string.Empty;

	public void Init()
	{
		// Missing textures fail here at once rather than during drawing.
		this.config = Persistent.GetInstance().menuConfig.creditsPopupConfig;

		if(config.hollowPointsTexture == null) throw new Exception("Please assign hollowPointsTexture!");
		if(config.convertHollowPointsTexture == null) throw new Exception("Please assign convertHollowPointsTexture!");
	}

	public bool IsDone()
	{
		return this.isDone;
	}

	public void Draw()
	{
		if(this.config == null) throw new Exception("You need to call the Init function before drawing!");

		// Confirm popup
		this.DrawConfirmPopup();

		// Window
		this.config.windowRect.height = this.contentHeight;
		SGUI.Window(MainMenu.WINDOW_ID_CREDITS_POPUP, this.config.windowRect, this.DrawWindow, string.Empty, this.config.windowStyle);

		// While a confirmation popup is open, this window goes behind it so the popup stays on
		// top.
		if(this.confirmPopup == null)
			GUI.BringWindowToFront(MainMenu.WINDOW_ID_CREDITS_POPUP);
		else
			GUI.BringWindowToBack(MainMenu.WINDOW_ID_CREDITS_POPUP);
	}

	void DrawConfirmPopup()
	{
		if(this.confirmPopup != null)
		{
			this.confirmPopup.Draw();
			// A finished popup is applied and dropped in the same pass; conversion happens only if
			// the player confirmed.
			if(this.confirmPopup.IsDone())
			{
				if(this.confirmPopup.HasConfirmed())
					Persistent.GetNWC().ConvertHollowPoints(AMOUNT_CONVERT_HOLLOW_POINTS);
				this.confirmPopup = null;
			}
			// Set while a popup is open, so that the controls drawn after it show as disabled.
			GUI.enabled = false;
		}
	}

	void DrawWindow(int windowId)
	{
		GUI.DrawTexture(this.config.hollowPointsTextureRect, this.config.hollowPointsTexture);

		int yOffset = 0;

		// Buy HollowPoints
		SGUI.Label(this.config.hollowPointsLabelRect, Language.Get("CREDITS_POPUP_BUY_HOLLOW_POINTS"), this.config.labelStyle);
		// The label's y plus the spacer gives the first buy button's top, e.g. 20 + 10 = 30.
		yOffset = (int) (yOffset + (this.config.hollowPointsLabelRect.y + this.config.labelButtonSpacer));

		// The amount and money arrays are read in parallel by index, so the money array needs at
		// least as many entries.
		for(int i = 0, length = GameplaySettings.GetGlobals().hollowpoints_buy_amount.Length; i < length; i++)
		{
			var hollowPointsAmount = GameplaySettings.GetGlobals().hollowpoints_buy_amount[i];
			var gemmCost = GameplaySettings.GetGlobals().hollowpoints_buy_money[i];

			// Button
			var textArgs = new Hashtable();
			textArgs.Add("HOLLOW_POINTS", hollowPointsAmount);

			var rectCopy = this.config.hollowPointsButtonRect;
			// The configured button y is not used as a position; it serves as the step between
			// rows. With a start of 30 and a step of 40, buttons land at 30, 70 and 110.
			rectCopy.y = yOffset;

			if(SGUI.Button(rectCopy, Utils.SubstituteVariables(Language.Get("CREDITS_POPUP_BUTTON_BUY_HOLLOW_POINTS"), textArgs), this.config.buttonStyle))
			{
				// Sends the purchase as a semicolon-separated event: the event name, the amount,
				// then the cost.
				Persistent.GetNWC().ParseEvent("event;get_more;" + hollowPointsAmount + ";" + gemmCost);
				this.PlaySelectSound();
			}

			// Move the draw pointer down
			yOffset = (int) (yOffset + this.config.hollowPointsButtonRect.y);
		}

		// Convert HollowPoints
		var texturePosition = this.config.convertHollowPointsTextureRect;
		// The y values of the convert section's rects are offsets from the bottom of the buy
		// buttons.
		texturePosition.y += yOffset;
		GUI.DrawTexture(texturePosition, this.config.convertHollowPointsTexture);

		var labelRect = this.config.convertHollowPointsLabelRect;
		labelRect.y += yOffset;
		SGUI.Label(labelRect, Language.Get("CREDITS_POPUP_CONVERT_HOLLOW_POINTS"), this.config.labelStyle);

		yOffset = (int) (yOffset + this.config.convertHollowPointsLabelRect.y);

		// Button
		var textArgsSecond = new Hashtable();
		textArgsSecond.Add("HOLLOW_POINTS", AMOUNT_CONVERT_HOLLOW_POINTS);
		// Bloodmoney shown equals the amount converted times the conversion rate from the globals.
		textArgsSecond.Add("BLOODMONEY", AMOUNT_CONVERT_HOLLOW_POINTS * GameplaySettings.GetGlobals().bloodMoney_conversion);

		var convertButtonPosRect = this.config.convertHollowPointsButtonRect;
		convertButtonPosRect.y += yOffset;

		// The convert button can only be used with a positive hollow point balance.
		if (UserData.GetInstance().hollow_points <= 0)
			GUI.enabled = false;
		if(SGUI.Button(convertButtonPosRect, Utils.SubstituteVariables(Language.Get("CREDITS_POPUP_BUTTON_CONVERT_HOLLOW_POINTS"), textArgsSecond), this.config.buttonStyle))
		{
			this.confirmPopup = new CreditsConversionConfirmPopup(this.config);
			this.PlaySelectSound();
		}
		if (UserData.GetInstance().hollow_points <= 0)
			GUI.enabled = true;

		yOffset = (int) (yOffset + this.config.convertHollowPointsButtonRect.y);

		// Done button
		var doneButtonRect = this.config.doneButtonRect;
		doneButtonRect.y += yOffset;
		if(SGUI.Button(doneButtonRect, Language.Get("CREDITS_POPUP_BUTTON_DONE"), this.config.buttonStyle))
		{
			this.isDone = true;
			this.PlaySelectSound();
		}
		// Adds the Done button's height so that the measured content covers the whole button.
		yOffset = (int) (yOffset + (this.config.doneButtonRect.y + this.config.doneButtonRect.height));

		// Content height
		this.contentHeight = yOffset;

		// Update mouseover sound
		this.UpdateMouseOver();
	}

	void UpdateMouseOver()
	{
		// Acts only on repaint events, and only while the GUI is enabled.
		if(GUI.enabled && Event.current.type == EventType.Repaint && GUI.tooltip != this.lastTooltip)
		{
			// Empty tooltips and the empty-cell name make no sound but are still stored as the
			// last tooltip.
			if(GUI.tooltip != string.Empty && GUI.tooltip != HorizontalRow.EMPTY_CELL_NAME)
				this.PlayMouseOverSound();

			this.lastTooltip = GUI.tooltip;
		}
	}

	void PlaySelectSound() { Sounds.PlayerPlay(MenuSounds.instance.select); }
	void PlayMouseOverSound() { Sounds.PlayerPlay(MenuSounds.instance.mouseOver); }

}

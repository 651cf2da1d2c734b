/*
 * A menu popup for buying a weapon or its ammo, in one of four modes fixed at construction. The
 * constructor sets the price and, for ammo, the amounts on offer. DrawPopup, called each GUI pass,
 * draws the shared ammo count and stat bars, then the text and buttons for the mode. A buy button
 * sends a request through Persistent.GetNWC() and sets isRequestingFromNetwork, which greys the
 * buttons until ParseNetworkEvent gets a reply naming this item. Success sets isDone and the
 * bought flag; a denial queues a warning and re-enables the buttons.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using UnityEngine;

[Serializable]
public class WeaponBuyPopup : ItemBuyPopup
{
	private WeaponBuyPopupConfig popupConfig;
	private WeaponBuyPopupType popupType;
	private bool hasBoughtWeapon;
	private bool hasBoughtAmmo;
	/// <summary>
	/// The amount the player already owns, shown by DrawCommonElements; it is zero when there is no
	/// user data.
	/// </summary>
	private int ammo;
	private OrderedDictionary stats;
	/// <summary>
	/// Only set in BuyAmmo mode; the other modes leave it null.
	/// </summary>
	private NumericUpAndDown buyAmmoAmount;
	private MenuWeaponDescriptor weaponMenuDesc;
	private WeaponDefinition weaponDef;
	private WeaponUserData weaponUserData;

	public WeaponBuyPopup(WeaponBuyPopupType popupType, MenuWeaponDescriptor weaponMenuDesc, WeaponDefinition weaponDef, WeaponUserData weaponUserData) : base(weaponMenuDesc, weaponDef, weaponUserData)
	{
		hasBoughtWeapon = false;
		hasBoughtAmmo = false;
		ammo = 0;
		
		this.popupType = popupType;
		this.weaponMenuDesc = weaponMenuDesc;
		this.weaponDef = weaponDef;
		this.weaponUserData = weaponUserData;

		money = weaponDef.GetPurchaseCost();
		ammo = (weaponUserData == null) ? 0 : weaponUserData.ammo;
		
		if (this.popupType == WeaponBuyPopupType.BuyAmmo)
		{
			// BuyAmmo mode dereferences weaponUserData, so it must not be null in that mode.
			int currentAmmo = weaponUserData.ammo;
			int maxAmmoToBuy = weaponDef.GetMaxAmmo() - currentAmmo;
			int clipSize = weaponDef.GetClipSize();
			var allowedAmmo = new UnityScript.Lang.Array();
			bool added = false;

			// Offers each whole-clip amount below the room left, then the room left itself. Clip
			// 10 and room 35 give 10, 20, 30, 35; room 30 gives 10, 20, 30.
			for (int i = clipSize; i < maxAmmoToBuy; i += clipSize)
			{
				allowedAmmo.Add(i);

				if (i == maxAmmoToBuy)
					added = true;
			}
			
			if (!added) allowedAmmo.Add(maxAmmoToBuy);
		
			buyAmmoAmount = new NumericUpAndDown((int[])allowedAmmo.ToBuiltin(typeof(int)));
			// The starting price is the cost of one clip; DrawBuyAmmo recomputes it from the
			// chosen amount.
			money = weaponDef.GetPurchaseCostAmmo() * this.weaponDef.GetClipSize();
		}
		
		if (this.popupType == WeaponBuyPopupType.BuyWeaponAvailable || this.popupType == WeaponBuyPopupType.BuyAmmo)
			PlayPopupSound(true);
		else
			PlayPopupSound(false);
	
		popupConfig = Persistent.GetInstance().menuConfig.weaponBuyPopupConfig;

		// Every draw of the stat bars uses both textures, so missing ones fail here.
		if (!popupConfig.weaponStatsBarTexture)
			throw new Exception("Please add a weaponStatsBarTexture!");

		if (!popupConfig.weaponStatsBarContentsTexture)
			throw new Exception("Please add a weaponStatsBarContentsTexture!");
	}

	public void PlayBuyAmmoSound()
	{
		Sounds.PlayerPlay(MenuSounds.instance.extraReload);
	}
	
	public override void DrawPopup()
	{
		// Copies the weapon popup's texture layout into config before base.DrawPopup runs.
		this.config.textureTop = this.popupConfig.textureTop;
		this.config.textureLeft = this.popupConfig.textureLeft;
		this.config.textureSize = this.popupConfig.textureSize;

		base.DrawPopup();

		DrawCommonElements();
		
		switch (popupType)
		{
			case WeaponBuyPopupType.BuyWeaponNotAvailableMoney:
			case WeaponBuyPopupType.BuyWeaponNotAvailableHollowPoints:
				DrawWeaponNotAvailable();
				break;

			case WeaponBuyPopupType.BuyWeaponAvailable:
				DrawWeaponAvailable();
				break;

			case WeaponBuyPopupType.BuyAmmo:
				DrawBuyAmmo();
				break;
		}
	}

	public void DrawCommonElements()
	{
		int maxAmmo = weaponDef.GetMaxAmmo();
		Color oldColor = popupConfig.ammoStyle.normal.textColor;

		// Zero ammo is highlighted only for weapons with limited ammo. A maxAmmo of 0 means
		// infinite and shows the infinite text instead.
		if (ammo == 0 && maxAmmo > 0)
			popupConfig.ammoStyle.normal.textColor = popupConfig.ammoZeroColor;
		
		SGUI.Label(popupConfig.ammoRect, (maxAmmo != 0) ? Utils.NumberToString(ammo) : Language.Get("MENU_WEAPON_BUY_AMMO_INFINITE"), popupConfig.ammoStyle);
		// The style belongs to the shared config, so its color is restored after the label.
		popupConfig.ammoStyle.normal.textColor = oldColor;

		if (stats == null)
		{
			stats = new OrderedDictionary();
			stats.Add(Language.Get("MENU_WEAPON_POPUP_ACCURACY"), new PercentageBar(0f, 100f, weaponMenuDesc.accuracy, popupConfig.weaponStatsBarTexture, popupConfig.weaponStatsBarContentsTexture));
			stats.Add(Language.Get("MENU_WEAPON_POPUP_DAMAGE"), new PercentageBar(0f, 100f, weaponMenuDesc.damage, popupConfig.weaponStatsBarTexture, popupConfig.weaponStatsBarContentsTexture));
			stats.Add(Language.Get("MENU_WEAPON_POPUP_CLIP_SIZE"), new PercentageBar(0f, 100f, weaponMenuDesc.clipSize, popupConfig.weaponStatsBarTexture, popupConfig.weaponStatsBarContentsTexture));
		}
		
		var statNameRect = popupConfig.statsNameRect;
		var statBarRect = new Rect(popupConfig.weaponStatsBarRect.x, popupConfig.weaponStatsBarRect.y, popupConfig.weaponStatsBarRect.width, popupConfig.weaponStatsBarRect.height);

		// OrderedDictionary keeps insertion order, so the rows draw accuracy, damage and clip size
		// from top to bottom, statsOffset apart.
		foreach (string key in stats.Keys)
		{
			SGUI.Label(statNameRect, key, popupConfig.statsNameStyle);
		
			var percentageBar = (PercentageBar)stats[key];
			percentageBar.Draw(statBarRect, popupConfig.weaponStatsBarBorder);
	
			statNameRect.y += popupConfig.statsOffset;
			statBarRect.y += popupConfig.statsOffset;
		}
	}
	
	public void DrawWeaponNotAvailable()
	{
		var textArgs = new Hashtable();
	
		// Picks the currency placeholder that Utils.SubstituteVariables fills into the
		// not-enough-funds text.
		switch (popupType)
		{
			case WeaponBuyPopupType.BuyWeaponNotAvailableMoney:
				textArgs.Add("CURRENCY", "$[CURRENCY_BLOODMONEY]");
				break;
	
			case WeaponBuyPopupType.BuyWeaponNotAvailableHollowPoints:
				textArgs.Add("CURRENCY", "$[CURRENCY_HOLLOW_POINTS]");
				break;
		}
		var description = Utils.SubstituteVariables(Language.Get("MENU_WEAPON_POPUP_NOT_ENOUGH_FUNDS"), textArgs);
		SGUI.Label(popupConfig.descriptionRect, description, this.config.descriptionStyle);

		DrawItemNotAvailableButtons();
	}

	public void DrawWeaponAvailable()
	{
		SGUI.Label(popupConfig.descriptionRect, Language.Get("MENU_WEAPON_POPUP_BUY_WEAPON_DESCRIPTION"), this.config.descriptionStyle);
	
		// While a request is pending, the buttons are drawn disabled. GUI.enabled is restored at
		// the end so later GUI is unaffected.
		if (isRequestingFromNetwork)
			GUI.enabled = false;

		if (SGUI.Button(this.config.firstButtonRect, Language.Get("MENU_WEAPON_POPUP_BUTTON_NO"), this.config.buttonStyle))
		{
			isDone = true;
			PlaySelectSound();
		}
		
		if (SGUI.Button(this.config.secondButtonRect, Language.Get("MENU_WEAPON_POPUP_BUTTON_YES"), this.config.buttonStyle))
		{	
			// The popup stays open until ParseNetworkEvent sees the reply; the sound plays on
			// sending, before that reply.
			isRequestingFromNetwork = true;
			Persistent.GetNWC().BuyWeapon(name);
			PlayBuySound();
		}
		
		if (isRequestingFromNetwork)
			GUI.enabled = true;
	}

	public void DrawBuyAmmo()
	{
		if (isRequestingFromNetwork)
			GUI.enabled = false;

		SGUI.Label(popupConfig.buyAmmoTextRect, Language.Get("MENU_WEAPON_POPUP_BUY_AMMO_DESCRIPTION"), this.config.descriptionStyle);
		
		if (buyAmmoAmount != null)
		{
			buyAmmoAmount.Draw(popupConfig.buyAmmoRect, popupConfig.buyAmmoTextfieldStyle, popupConfig.buyAmmoButtonUpRect, popupConfig.buyAmmoButtonDownRect, popupConfig.buyAmmoButtonUpStyle, popupConfig.buyAmmoButtonDownStyle);
			// The price follows the chosen amount each frame: a unit cost of 2 and an amount of 30
			// give 60.
			money = weaponDef.GetPurchaseCostAmmo() * buyAmmoAmount.GetValue();
		}

		if (SGUI.Button(this.config.firstButtonRect, Language.Get("MENU_WEAPON_POPUP_BUTTON_BACK"), this.config.buttonStyle))
		{
			isDone = true;
			PlaySelectSound();
		}
		
		if (SGUI.Button(this.config.secondButtonRect, Language.Get("MENU_WEAPON_POPUP_BUTTON_BUY"), this.config.buttonStyle))
		{
			isRequestingFromNetwork = true;
			
			if (buyAmmoAmount != null)
				Persistent.GetNWC().BuyAmmo(name, buyAmmoAmount.GetValue());
			
			PlayBuyAmmoSound();
		}
		
		if (isRequestingFromNetwork)
			GUI.enabled = true;
	}
	
	public override void ParseNetworkEvent(string data)
	{
		// Messages have the form "kind;item name", and only two-part messages naming this item are
		// acted on.
		var message = data.Split(";"[0]);

		switch (this.popupType)
		{
			// The not-available modes send no request, so they ignore all replies.
			case WeaponBuyPopupType.BuyWeaponNotAvailableMoney:
				break;

			case WeaponBuyPopupType.BuyWeaponNotAvailableHollowPoints:
				break;

			case WeaponBuyPopupType.BuyWeaponAvailable:
				if (message.Length == 2 && message[0] == "weapon_collected" && message[1] == name)
				{
					isRequestingFromNetwork = false;
					hasBoughtWeapon = true;
					isDone = true;
				}
				
				if (message.Length == 2 && message[0] == "buy_deny" && message[1] == name)
				{
					// A denial keeps the popup open and re-enables its buttons so the player can
					// retry or back out.
					PopupQueue.GetInstance().AddPopup(Language.Get("MENU_WEAPON_POPUP_CANT_BUY_WEAPON_WARNING"), Popup.PU_SHOWOK);
					isRequestingFromNetwork = false;
				}

				break;

			case WeaponBuyPopupType.BuyAmmo:
				if (message.Length == 2 && message[0] == "ammo_bought" && message[1] == name)
				{
					isRequestingFromNetwork = false;
					hasBoughtAmmo = true;
					isDone = true;
				}
				
				if (message.Length == 2 && message[0] == "buy_deny" && message[1] == name)
				{
					PopupQueue.GetInstance().AddPopup(Language.Get("MENU_WEAPON_POPUP_CANT_BUY_AMMO_WARNING"), Popup.PU_SHOWOK);
					isRequestingFromNetwork = false;
				}
				
				break;
		}
	}
	
	public WeaponBuyPopupType GetPopupType()
	{
		return popupType;
	}
	
	public bool HasBoughtWeapon()
	{
		return hasBoughtWeapon;
	}
}

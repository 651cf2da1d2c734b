/*
 * Confirmation popup for buying an outfit, built on ItemBuyPopup. The constructor takes the price
 * from the outfit definition and plays the opening sound. DrawPopup picks the accessory or outfit
 * texture layout, draws the base popup, and then shows either yes/no buttons or a not-enough-funds
 * message. Yes sends BuyOutfit through the network client and keeps the buttons disabled until
 * ParseNetworkEvent sees the outcome. The outcome is either refreshMenus with the outfit in
 * UserData.outfitCollected, or buy_deny.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class OutfitBuyPopup : ItemBuyPopup
{
	private OutfitBuyPopupConfig popupConfig;
	private OutfitType outfitType;
	private bool isBuyable;
	private bool dependsOnHollowPoints;
	private bool hasBoughtOutfit = false;

	public OutfitBuyPopup(OutfitType outfitType, bool isBuyable, BuyableMenuDescriptor menuOutfitDesc, OutfitDefinition outfitDef, OutfitUserDataItem outfitUserDataItem) : base(menuOutfitDesc, outfitDef, outfitUserDataItem)
	{
		this.outfitType = outfitType;
		this.isBuyable = isBuyable;
		// Any hollow-point price switches the not-available message to the hollow-point currency.
		dependsOnHollowPoints = outfitDef.hollow_points > 0;
		money = outfitDef.GetPurchaseCost();

		popupConfig = Persistent.GetInstance().menuConfig.outfitBuyPopupConfig;

		PlayPopupSound(isBuyable);
	}

	public override void DrawPopup()
	{
		// The layout has to be written into the shared config before base.DrawPopup, which draws
		// with it.
		if (outfitType == OutfitType.ACCESSORY)
		{
			this.config.textureTop = this.popupConfig.textureTopAccessories;
			this.config.textureLeft = this.popupConfig.textureLeftAccessories;
			this.config.textureSize = this.popupConfig.textureSizeAccessory;
		}
		else
		{
			this.config.textureTop = this.popupConfig.textureTopOutfits;
			this.config.textureLeft = this.popupConfig.textureLeftOutfits;
			this.config.textureSize = this.popupConfig.textureSizeOutfit;
		}

		base.DrawPopup();

		if (isBuyable)
			DrawOutfitAvailable();
		else
			DrawOutfitNotAvailable();
	}

	public void DrawOutfitNotAvailable()
	{
		var textArgs = new Hashtable();
		// The $[...] value is left in place by the ${CURRENCY} substitution. A second pass then
		// replaces it with the localised currency name.
		textArgs.Add("CURRENCY", dependsOnHollowPoints ? "$[CURRENCY_HOLLOW_POINTS]" : "$[CURRENCY_BLOODMONEY]");
		SGUI.Label(popupConfig.descriptionRect, Utils.SubstituteVariables(Language.Get("MENU_WEAPON_POPUP_NOT_ENOUGH_FUNDS"), textArgs), this.config.descriptionStyle);

		DrawItemNotAvailableButtons();
	}

	public void DrawOutfitAvailable()
	{
		SGUI.Label(popupConfig.descriptionRect, Language.Get("MENU_CHARACTER_POPUP_BUY_DESCRIPTION"), this.config.descriptionStyle);

		// While a purchase is pending, both buttons are disabled so that a second request cannot
		// be sent.
		if (isRequestingFromNetwork)
			GUI.enabled = false;

		if (SGUI.Button(this.config.firstButtonRect, Language.Get("MENU_WEAPON_POPUP_BUTTON_NO"), this.config.buttonStyle))
		{
			isDone = true;
			PlaySelectSound();
		}

		if (SGUI.Button(this.config.secondButtonRect, Language.Get("MENU_WEAPON_POPUP_BUTTON_YES"), this.config.buttonStyle))
		{
			isRequestingFromNetwork = true;
			Persistent.GetNWC().BuyOutfit(outfitType, name);
			PlayBuySound();
		}

		if (isRequestingFromNetwork)
			GUI.enabled = true;
	}

	// a bought outfit shows up in UserData.outfitCollected (only refreshMenus is sent for it)
	public override void ParseNetworkEvent(string data)
	{
		// Events are ignored unless a purchase from this popup is pending.
		if (!isRequestingFromNetwork)
			return;

		var message = data.Split(";"[0]);
		string uid = Utils.MakeOutfitUID(outfitType, name);

		// Success is confirmed only once the outfit's type:name uid appears in the collected list,
		// not by refreshMenus alone.
		if (message[0] == "refreshMenus" && Utils.ArrayContains(UserData.GetInstance().outfitCollected, uid))
		{
			isRequestingFromNetwork = false;
			hasBoughtOutfit = true;
			isDone = true;
		}

		// A denial may name the outfit either by its bare name or by its uid. It shows a warning
		// and re-enables the buttons, and the popup stays open.
		if (message.Length == 2 && message[0] == "buy_deny" && (message[1] == name || message[1] == uid))
		{
			PopupQueue.GetInstance().AddPopup(Language.Get("MENU_CHARACTER_POPUP_CANT_BUY_WARNING"), Popup.PU_SHOWOK);
			isRequestingFromNetwork = false;
		}
	}

	public bool HasBoughtOutfit()
	{
		return hasBoughtOutfit;
	}
}

/*
 * Shop grid cell for an item that can be bought. The constructor takes a menu descriptor, an item
 * definition and the player's per-item data. It copies the subclass's static look into the button
 * style and equipped-texture set, then records level, price and hollow point requirements against
 * the player's current totals. Draw reads those recorded flags together with baseConfig to show
 * either a locked label with the required level, or a name label with an optional hollow point
 * badge and buy icon. Nothing here recomputes the flags after construction.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BuyableCell : EquippableCell {
	/// <summary>
	/// Layout and textures read by Draw; it must be non-null before the first Draw, since every
	/// Draw dereferences it.
	/// </summary>
	protected BuyableCellConfig baseConfig;
	protected int level;
	protected int hollow_points;
	protected bool available;
	protected bool buyable;
	protected bool collected;
	protected int purchaseCost;
	private BuyableMenuDescriptor buyableMenuDesc;
	private BuyableDefinition buyableDef;
	private BuyableUserData buyableUserData;

	public BuyableCell(BuyableMenuDescriptor desc, BuyableDefinition def, BuyableUserData userData) : this(desc, def, userData, new CellEquippedTexturesConfig()) {
	}

	// The subclasses set baseConfig only after this constructor, so take their static config (set by the menu before it builds cells).
	private BuyableCell(BuyableMenuDescriptor desc, BuyableDefinition def, BuyableUserData userData, CellEquippedTexturesConfig equippedTextures) : base((def != null) ? def.GetName() : HorizontalRow.EMPTY_CELL_NAME, (desc != null) ? desc.menuTexture : null, string.Empty, new GUIStyle(), null, equippedTextures) {
		BuyableCellConfig config = (this is WeaponBuyItem) ? WeaponBuyItem.config : (this is SkinBuyItem) ? SkinBuyItem.config : (this is OutfitBuyItem) ? OutfitBuyItem.config : AccessoryBuyItem.config;
		buttonStyle = config.cellButtonStyle;
		equippedTextures.equippedDefaultTex = config.equippedDefaultTex;
		equippedTextures.equippedSelectedTex = config.equippedSelectedTex;
		equippedTextures.equippedHoverTex = config.equippedHoverTex;
		equippedTextures.nonEquippedDefaultTex = config.nonEquippedDefaultTex;
		equippedTextures.nonEquippedSelectedTex = config.nonEquippedSelectedTex;
		equippedTextures.nonEquippedHoverTex = config.nonEquippedHoverTex;
		buyableMenuDesc = desc;
		buyableDef = def;
		buyableUserData = userData;
		UserData ud = UserData.GetInstance();
		// With no definition, level, hollow points and price stay 0, and available and buyable
		// stay false.
		if (def != null) {
			level = def.GetLevel();
			hollow_points = def.hollow_points;
			purchaseCost = def.GetPurchaseCost();
			// A player below the item's level gets a locked cell; for example, item level 5 with
			// the player at level 4 gives available false.
			available = ud.GetLevel() >= level;
			// Both currencies must cover the requirement: a cost of 500 with 600 blood money, but
			// 2 hollow points needed and only 1 held, leaves buyable false.
			buyable = (ud.GetBloodMoney() >= purchaseCost) && (ud.hollow_points >= hollow_points);
		};
		// Missing user data counts as not collected.
		collected = (userData != null) && userData.collected;
		// WeaponBuyItem refreshes its user data's equipped flag only after this constructor.
		equipped = (userData is WeaponUserData) ? ud.IsEquipped(userData.name) : ((userData != null) && userData.equipped);
	}

	public bool IsAvailable() {
		return available;
	}

	public bool IsCollected() {
		return collected;
	}

	public bool IsBuyable() {
		return buyable;
	}

	public int GetPurchaseCost() {
		return purchaseCost;
	}

	public BuyableMenuDescriptor GetBuyableMenuDescriptor() {
		return buyableMenuDesc;
	}

	public BuyableDefinition GetBuyableDef() {
		return buyableDef;
	}

	public BuyableUserData GetBuyableUserData() {
		return buyableUserData;
	}

	public override void Draw(Rect rect, Rect textureRect, Rect descriptionRect) {
		width = (int)baseConfig.cellSize.x;
		height = (int)baseConfig.cellSize.y;
		// Locked cells swap their icon for the not-available texture before the base draw; a cell
		// with no texture keeps none.
		if (texture && !available) {
			texture = baseConfig.cellNotAvailableTexture;
		};
		base.Draw(rect, textureRect, descriptionRect);
		// Cells without a texture stop after the plain button, with no labels or icons.
		if (texture == null) {
			return;
		};
		if (!available) {
			// Config rects are offsets from the cell's top-left corner, so each one is shifted by
			// the cell rect before drawing.
			Rect localRect = baseConfig.cellNotAvailableLabelRect;
			localRect.x += rect.x;
			localRect.y += rect.y;
			Hashtable vars = new Hashtable();
			vars.Add("LEVEL", Utils.NumberToString(level));
			SGUI.Label(localRect, Utils.SubstituteVariables(Language.Get("MENU_WEAPON_BUY_CELL_UNAVAILABLE"), vars), baseConfig.cellNotAvailableLabelStyle);
		}
		else {
			Rect localRect = baseConfig.cellNameRect;
			localRect.x += rect.x;
			localRect.y += rect.y;
			GUIStyle localStyle = baseConfig.cellLabelStyle;
			// The cell id, the item's name, is used as the translation key.
			SGUI.Label(localRect, string.Empty + Language.Get(id), localStyle);
			// The badge shows only for items that need hollow points and are not yet collected.
			if ((DependsOnHollowPoints()) && (!collected)) {
				Rect localHollowRect = baseConfig.cellHollowPointRect;
				localHollowRect.x += rect.x;
				localHollowRect.y += rect.y;
				GUI.DrawTexture(localHollowRect, baseConfig.hollowPointTexture);
				Rect localHollowTextRect = baseConfig.cellHollowPointTextRect;
				localHollowTextRect.x += rect.x;
				localHollowTextRect.y += rect.y;
				// localStyle is the same GUIStyle object as baseConfig.cellLabelStyle, so
				// centering it here also centers the count label below. The alignment is restored
				// afterwards so the name label keeps its own alignment on the next draw.
				TextAnchor oldAlignment = localStyle.alignment;
				localStyle.alignment = TextAnchor.MiddleCenter;
				SGUI.Label(localHollowTextRect, Utils.NumberToString(hollow_points), baseConfig.cellLabelStyle);
				localStyle.alignment = oldAlignment;
			};
			// The buy icon shows on items that are neither equipped nor collected; the disabled
			// icon is used when the recorded flag says the player cannot pay.
			if ((!equipped) && (!collected)) {
				Rect localIconRect = rect;
				localIconRect.x += baseConfig.cellBuyIconRect.x;
				localIconRect.y += baseConfig.cellBuyIconRect.y;
				localIconRect.width = baseConfig.cellBuyIconRect.width;
				localIconRect.height = baseConfig.cellBuyIconRect.height;
				GUI.DrawTexture(localIconRect, (!buyable) ? baseConfig.buyIconDisabled : baseConfig.buyIconEnabled);
			};
		};
	}

	/// <summary>
	/// True when hollow_points is above zero; zero or negative values count as no requirement.
	/// </summary>
	public bool DependsOnHollowPoints() {
		return hollow_points > 0;
	}
}

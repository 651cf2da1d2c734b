/*
 * Weapon shop screen: it builds three rows (primary, secondary, special) of WeaponBuyItem cells
 * from the player's weapon definitions and saved data, and draws them with done, equip and
 * buy-ammo buttons and an optional popup. Init must run first because it installs the shared
 * WeaponBuyItem.config. A click goes to HandleClickedWeapon, which records selectedWeapon,
 * highlights it in every row, may open a buy popup and recomputes the enabled buttons. Equipping
 * is sent over the network; the "equipped" event marks the data dirty, and LateUpdate then
 * rebuilds the rows and restores the selection.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class WeaponBuyMenu : MissionBaseMenu
{
	/// <summary>
	/// Indexed by position: 0 primary, 1 secondary, 2 special, in the order BuildRows adds them.
	/// Null or empty makes DrawRows rebuild.
	/// </summary>
	private HorizontalRow[] rows;
	/// <summary>
	/// Id of the selected cell; String.Empty means none.
	/// </summary>
	private String selectedWeapon = String.Empty;
	/// <summary>
	/// Null when no popup is open. While it is set, Draw disables the controls behind it.
	/// </summary>
	private WeaponBuyPopup popup = null;
	private bool equippedButtonEnabled = false;
	private bool buyAmmoButtonEnabled = false;
	/// <summary>
	/// True from RequestEquipWeapon until the "equipped" network event arrives; background controls
	/// stay disabled meanwhile.
	/// </summary>
	private bool isRequestingFromNetwork = false;
	/// <summary>
	/// Set by the network event and consumed in LateUpdate, which then rebuilds the rows.
	/// </summary>
	private bool dataIsDirty = false;

	public WeaponDescriptors weaponDescriptors;
	public WeaponMenuConfigScript weaponMenuConfigScript;
	private WeaponBuyConfig weaponBuyConfig;

	public WeaponBuyMenu() : base()
	{
		rows = new HorizontalRow[0];
	}
	
	public MenuWeaponDescriptor GetMenuWeaponDescriptorByName(String name)
	{
		// Linear search that returns the first descriptor with that name, or null, so a weapon
		// without a descriptor gets null.
		foreach (MenuWeaponDescriptor menuWeaponDescriptor in weaponDescriptors.menuWeaponDescriptors)
			if (menuWeaponDescriptor.name == name )
				return menuWeaponDescriptor;
		return null;
	}

	override public void Init()
	{
		base.Init();
		
		// trap missing objects
		if (GameplaySettings.GetInstance() == null)
			throw new Exception("Please initialize the GameplaySettings");
		
		if (!weaponDescriptors)
			throw new Exception("Please add a weaponDescriptors!");

		if (!weaponMenuConfigScript)
			throw new Exception("Please add a weaponMenuConfigScript!");
		weaponBuyConfig = weaponMenuConfigScript.config;
		// Must come before any BuildRows, because each WeaponBuyItem copies this static config in
		// its constructor.
		WeaponBuyItem.config = weaponBuyConfig;
		if (!weaponBuyConfig.overlayTexture)
			throw new Exception("Please add a overlayTexture!");
		weaponBuyConfig.Validate();
		title = Language.Get("MENU_WEAPON_BUY_TITLE");
	}
	
	override public void Reset()
	{
		base.Reset();
		if (popup != null)
		{
			popup.Terminate();
			popup = null;
		}
		isRequestingFromNetwork = false;
		selectedWeapon = String.Empty;
		// Clears highlighting while the old rows still exist. rows is nulled afterwards so the
		// next DrawRows builds fresh ones.
		SelectWeapon(String.Empty);
		EnableDisableButtons(null);
		rows = null;
	}
	
	public int GetLowestLockedLevelInRows()
	{
		// 9999 marks "nothing locked". Locked cells at levels 5 and 3 give 3; with none locked the
		// result is -1. Filler cells have no definition and are skipped.
		int lowest = 9999;
		foreach (HorizontalRow row in rows)
			foreach (CompoundTextureWithDescription item in row.GetItems())
				if (item is BuyableCell)
				{
					BuyableCell buyableCell = (item as BuyableCell);
					BuyableDefinition buyableDef = buyableCell.GetBuyableDef();
					if (buyableDef == null)
						continue;
					int level = buyableDef.level;
					if ((!buyableCell.IsAvailable()) && (level < lowest))
						lowest = level;
				}
		return (lowest != 9999) ? lowest : -1;
	}
	
	// build the weapons
	public void BuildRows()
	{
		// force the weapons to be sorted
		GameplaySettings.SortWeaponDefinitions();
		
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();

		list.Add( BuildPrimaryWeapons() );		
		list.Add( BuildSecondaryWeapons() );
		list.Add( BuildSpecial() );
		
		// The add order fixes rows[0..2], which DrawRows relies on.
		this.rows = (HorizontalRow[])list.ToBuiltin(typeof(HorizontalRow));
		int lowestLockedLevel = GetLowestLockedLevelInRows();
		// The tooltip names the lowest level that still unlocks something, or else says everything
		// is unlocked.
		if (lowestLockedLevel > -1)
		{
			Hashtable hashtable = new Hashtable();
			hashtable["LEVEL"] = lowestLockedLevel;
			tooltip = Utils.SubstituteVariables(Language.Get("MENU_WEAPON_BUY_TOOLTIP_MORE_AVAILABLE"), hashtable);
		}
		else
			tooltip = Language.Get("MENU_WEAPON_BUY_TOOLTIP_UNLOCKED_EVERYTHING");
	}

	public HorizontalRow BuildPrimaryWeapons()
	{
		// get primary weapons
		UnityScript.Lang.Array itemList = new UnityScript.Lang.Array();
		// Takes each player weapon of this type. The loop below then pads the row to
		// rowCellsVisible: 2 weapons with 4 visible cells add 2 filler cells, and a longer list
		// adds none.
		foreach (WeaponDefinition weaponDef in GameplaySettings.GetWeapons(GameplaySettings.WD_PLAYER))
		{
			if (weaponDef.type == GameplaySettings.WT_PRIMARY)
			{
				MenuWeaponDescriptor weaponDescriptor = GetMenuWeaponDescriptorByName(weaponDef.GetName());
				WeaponUserData weaponUserData = UserData.GetInstance().GetWeaponUserDataByName(weaponDef.GetName());
	
				itemList.Add(new WeaponBuyItem(weaponDef, weaponDescriptor, weaponUserData));
			}
		}
		
		// HACK: in case we don't have a fair amount of weapons we create some dummies to fill
		for (int n = itemList.length; n < weaponBuyConfig.rowCellsVisible; n++)
			itemList.Add(new WeaponBuyItem(null, null, null));
		HorizontalRow row = new HorizontalRow(itemList, weaponBuyConfig.rowCellsVisible, weaponBuyConfig.previousButtonStyle, weaponBuyConfig.nextButtonStyle, weaponBuyConfig.previousButtonStyleDisabled, weaponBuyConfig.nextButtonStyleDisabled );
		row.SetClickedCallback(HandleClickedWeapon);
		return row;
	}
	
	public HorizontalRow BuildSecondaryWeapons()
	{
		// get secondary weapons
		UnityScript.Lang.Array itemList = new UnityScript.Lang.Array();
		foreach (WeaponDefinition weaponDef in GameplaySettings.GetWeapons(GameplaySettings.WD_PLAYER))
		{
			if (weaponDef.type == GameplaySettings.WT_SECONDARY)
			{
				MenuWeaponDescriptor weaponDescriptor = GetMenuWeaponDescriptorByName(weaponDef.GetName());
				WeaponUserData weaponUserData = UserData.GetInstance().GetWeaponUserDataByName(weaponDef.GetName());
				itemList.Add(new WeaponBuyItem(weaponDef, weaponDescriptor, weaponUserData));
			}
		}

		// HACK: in case we don't have a fair amount of weapons we create some dummies to fill
		for (int n = itemList.length; n < weaponBuyConfig.rowCellsVisible; n++)
			itemList.Add(new WeaponBuyItem(null, null, null));
		HorizontalRow row = new HorizontalRow(itemList, weaponBuyConfig.rowCellsVisible, weaponBuyConfig.previousButtonStyle, weaponBuyConfig.nextButtonStyle, weaponBuyConfig.previousButtonStyleDisabled, weaponBuyConfig.nextButtonStyleDisabled );
		row.SetClickedCallback(HandleClickedWeapon);
		return row;
	}
	
	public HorizontalRow BuildSpecial()
	{
		// get special weapons
		UnityScript.Lang.Array itemList = new UnityScript.Lang.Array();
		foreach (WeaponDefinition weaponDef in GameplaySettings.GetWeapons(GameplaySettings.WD_PLAYER))
		{
			if (weaponDef.type == GameplaySettings.WT_SPECIAL)
			{
				MenuWeaponDescriptor weaponDescriptor = GetMenuWeaponDescriptorByName(weaponDef.GetName());
				WeaponUserData weaponUserData = UserData.GetInstance().GetWeaponUserDataByName(weaponDef.GetName());
	
				itemList.Add(new WeaponBuyItem(weaponDef, weaponDescriptor, weaponUserData));
			}
		}

		// HACK: in case we don't have a fair amount of weapons we create some dummies to fill
		for (int n = itemList.length; n < weaponBuyConfig.rowCellsVisible; n++)
			itemList.Add(new WeaponBuyItem(null, null, null));
		HorizontalRow row = new HorizontalRow(itemList, weaponBuyConfig.rowCellsVisible, weaponBuyConfig.previousButtonStyle, weaponBuyConfig.nextButtonStyle, weaponBuyConfig.previousButtonStyleDisabled, weaponBuyConfig.nextButtonStyleDisabled );
		row.SetClickedCallback(HandleClickedWeapon);
		return row;
	}
	
	public void DrawRows()
	{
		// Rows are built lazily, on the first draw and after Reset.
		if ((rows == null) || (rows.Length == 0))
			BuildRows();
		
		SGUI.Label(weaponBuyConfig.primaryLabelRect, Language.Get("MENU_WEAPON_BUY_PRIMARY"), weaponBuyConfig.rowLabelStyle);
		rows[0].Draw(weaponBuyConfig.primaryRowRect, weaponBuyConfig.cellWeaponSize, weaponBuyConfig.cellDescriptionRect);
		
		SGUI.Label(weaponBuyConfig.secondaryLabelRect, Language.Get("MENU_WEAPON_BUY_SECONDARY"), weaponBuyConfig.rowLabelStyle);
		rows[1].Draw(weaponBuyConfig.secondaryRowRect, weaponBuyConfig.cellWeaponSize, weaponBuyConfig.cellDescriptionRect);

		SGUI.Label(weaponBuyConfig.specialLabelRect, Language.Get("MENU_WEAPON_BUY_SPECIAL"), weaponBuyConfig.rowLabelStyle);
		rows[2].Draw(weaponBuyConfig.specialRowRect, weaponBuyConfig.cellWeaponSize, weaponBuyConfig.cellDescriptionRect);
	}

	// handle the clicked UI item
	public void HandleClickedWeapon(WeaponBuyItem weaponItem)
	{
		selectedWeapon = weaponItem.GetId();
		// Filler cells report HorizontalRow.EMPTY_CELL_NAME and change nothing else, though
		// selectedWeapon still takes their id.
		if (selectedWeapon != HorizontalRow.EMPTY_CELL_NAME)
		{			
			// let the UI be in sync
			SelectWeapon(selectedWeapon);
			
			// Unlocked but not owned: a buyable weapon opens the buy popup, and otherwise the
			// popup says whether hollow points or money is short. Owned or still-locked weapons
			// only play a sound.
			if (weaponItem.IsAvailable() && !weaponItem.IsCollected() && weaponItem.IsBuyable())
				ShowPopup(WeaponBuyPopupType.BuyWeaponAvailable, weaponItem);
			else if (weaponItem.IsAvailable() && !weaponItem.IsCollected())
			{
				if (weaponItem.DependsOnHollowPoints())
					ShowPopup(WeaponBuyPopupType.BuyWeaponNotAvailableHollowPoints, weaponItem);
				else
					ShowPopup(WeaponBuyPopupType.BuyWeaponNotAvailableMoney, weaponItem);
			}
			else
				PlaySelectSound();

			EnableDisableButtons(weaponItem);
		}
	}
	
	// enable or disable the equipped button
	public void EnableDisableButtons(WeaponBuyItem weaponItem)
	{
		// Both flags are cleared first, so a null item, as passed by Reset, disables both buttons.
		equippedButtonEnabled = false;
		buyAmmoButtonEnabled = false;
		
		if (weaponItem == null)
			return;

		WeaponUserData weaponUserData = weaponItem.GetWeaponUserData();
		WeaponDefinition weaponDef = weaponItem.GetWeaponDef();
				
		if ((weaponItem.IsCollected()) && (!weaponItem.IsEquipped()))
			equippedButtonEnabled = true;
		// Buy ammo needs an owned weapon with finite ammo below its maximum. A maximum of 100 with
		// 40 held enables it, and a maximum of 0 never does.
		if ((weaponItem.IsCollected()) && (weaponDef.GetMaxAmmo() > weaponUserData.ammo) && (weaponDef.GetMaxAmmo() != 0))
			buyAmmoButtonEnabled = true;
	}

	// this is our means of sync the UI and the weapon selection
	// we may add more external triggers to it
	public void SelectWeapon(String weaponId)
	{
		// String.Empty clears the selection. rows is iterated directly, so it must be non-null
		// here.
		foreach (HorizontalRow row in rows)
			row.SetItemSelected(weaponId);
	}
	
	public void RefreshPopup()
	{
		// Replaces an open buy popup to match the selected item's current state. Popups waiting on
		// the network and ammo popups are left alone, and if the item is now owned or locked the
		// existing popup stays.
		if ((popup != null) && (!popup.IsRequestingFromNetwork()))
		{
			if ((popup.GetPopupType() == WeaponBuyPopupType.BuyWeaponNotAvailableMoney) ||
				(popup.GetPopupType() == WeaponBuyPopupType.BuyWeaponNotAvailableHollowPoints) ||
				(popup.GetPopupType() == WeaponBuyPopupType.BuyWeaponAvailable))
			{
				// save the state
				WeaponBuyItem weaponBuyItem = GetWeaponBuyItemById(selectedWeapon);
				if ((weaponBuyItem.IsAvailable()) && (!weaponBuyItem.IsCollected()) && (weaponBuyItem.IsBuyable()))
				{
					popup.Terminate();
					popup = null;
					ShowPopup(WeaponBuyPopupType.BuyWeaponAvailable, weaponBuyItem);
				}
				else if ((weaponBuyItem.IsAvailable()) && (!weaponBuyItem.IsCollected()))
				{
					// save the state
					CreditsPopup creditsPopup = popup.GetCreditsPopup();
					// The credits sub-popup saved just above is reattached to the replacement
					// popup below.
					popup.Terminate();
					popup = null;
					if (weaponBuyItem.DependsOnHollowPoints())
						ShowPopup(WeaponBuyPopupType.BuyWeaponNotAvailableHollowPoints, weaponBuyItem);
					else
						ShowPopup(WeaponBuyPopupType.BuyWeaponNotAvailableMoney, weaponBuyItem);
					// restore the state
					if (popup != null)
						popup.SetCreditsPopup(creditsPopup);
				}	
			}
		}
	}
	
	public WeaponBuyItem GetWeaponBuyItemById(String weaponId)
	{
		// Returns the first cell in any row whose id matches, or null.
		foreach (HorizontalRow row in rows)
		{
			foreach (CompoundTextureWithDescription item in row.GetItems())
				if (item.GetId() == weaponId)
					return (WeaponBuyItem)item;
		}
		return null;
	}
	
	public void ChangeEquippedWeapon(HorizontalRow row, String weaponId)
	{
		// Only the given row is touched. Cells with the matching id become equipped, and every
		// other equipped cell in it is cleared.
		foreach (CompoundTextureWithDescription item in row.GetItems())
			if (item is WeaponBuyItem)
			{
				var weaponItem = item as WeaponBuyItem;
				if (weaponItem.GetId() == weaponId)
					weaponItem.SetEquipped(true);
				else if (weaponItem.IsEquipped())
					weaponItem.SetEquipped(false);
			}
	}
	
	public void ShowPopup(WeaponBuyPopupType type, WeaponBuyItem weaponItem)
	{
		// Overwrites popup without terminating the previous one; RefreshPopup terminates it before
		// calling.
		popup = new WeaponBuyPopup(type, (MenuWeaponDescriptor)weaponItem.GetBuyableMenuDescriptor(), (WeaponDefinition)weaponItem.GetBuyableDef(), (WeaponUserData)weaponItem.GetBuyableUserData());
	}
	
	public void LateUpdate()
	{
		// The rebuild is deferred from ParseNetworkEvent to here through dataIsDirty.
		if (dataIsDirty)
		{
			dataIsDirty = false;
			RefreshRows();
		}
	}
	
	override public void ParseNetworkEvent(String data)
	{
		base.ParseNetworkEvent(data);
		
		// Only the "equipped" event is handled. It ends the pending request and schedules a
		// rebuild.
		if (data == "equipped")
		{
			dataIsDirty = true;
			isRequestingFromNetwork = false;
		}
	}
	
	public void RequestEquipWeapon()
	{
		isRequestingFromNetwork = true;
		// The reply comes back as the "equipped" event in ParseNetworkEvent.
		Persistent.GetNWC().EquipWeapon(selectedWeapon);
	}

	
	public void DrawButtons()
	{
		//back
		if (SGUI.Button(weaponBuyConfig.doneButtonRect, Language.Get("MENU_WEAPON_BUY_BUTTON_DONE"), GetButtonStyle()))
		{
			isDone = true;
			PlaySelectSound();
		}

		// GUI.enabled is restored only where this method disabled it, so a disabled state set by
		// Draw is kept.
		bool wasEnabled = GUI.enabled;
		if (!equippedButtonEnabled)
			GUI.enabled = false;
		// equip
		GUIStyle buttonStyle = GetButtonStyle();
		Color textColor = buttonStyle.normal.textColor;
		Color textColorOver = buttonStyle.hover.textColor;
		// The equip button gets its own text colour, and the style's normal and hover colours are
		// put back after it is drawn.
		buttonStyle.normal.textColor = weaponBuyConfig.equipButtonTextColor;
		buttonStyle.hover.textColor = weaponBuyConfig.equipButtonTextColor;
		if (SGUI.Button(weaponBuyConfig.equipButtonRect, Language.Get("MENU_WEAPON_BUY_BUTTON_EQUIP"), GetButtonStyle()))
		{
			RequestEquipWeapon();
			PlaySelectSound();
		}
		buttonStyle.normal.textColor = textColor;
		buttonStyle.hover.textColor = textColorOver;
		if (!equippedButtonEnabled)
			GUI.enabled = wasEnabled;

		// The buy-ammo button opens a BuyAmmo popup for the selected cell, which
		// EnableDisableButtons found owned and short of ammo.
		if (!buyAmmoButtonEnabled)
			GUI.enabled = false;
		// buy ammo
		if (SGUI.Button(weaponBuyConfig.buyAmmoButtonRect, Language.Get("MENU_WEAPON_BUY_BUTTON_BUY_AMMO"), GetButtonStyle()))
			ShowPopup(WeaponBuyPopupType.BuyAmmo, GetWeaponBuyItemById(selectedWeapon) );
		if (!buyAmmoButtonEnabled)
			GUI.enabled = wasEnabled;
	}
	
	public void RefreshRows()
	{	
		// BuildRows makes new cell objects, so the selection and button states are re-applied from
		// selectedWeapon.
		BuildRows();

		// restore state
		SelectWeapon(selectedWeapon);
		EnableDisableButtons( GetWeaponBuyItemById(selectedWeapon));
	}
	
	public void DrawPopup()
	{
		Matrix4x4 savedMatrix = GUI.matrix;
		// The overlay covers the whole screen in pixels, so the GUI matrix is set to identity for
		// it and restored before the popup draws.
		GUI.matrix = Matrix4x4.identity;
			
		GUI.DrawTexture(new Rect( 0, 0, Screen.width, Screen.height ), weaponBuyConfig.overlayTexture);
		
		GUI.matrix = savedMatrix;
		
		popup.Draw();
		// A purchase leads to an equip request, whose network reply rebuilds the rows; any other
		// result rebuilds them at once.
		if (popup.IsDone())
		{
			// on success we need to refresh
			if (popup.HasBoughtWeapon())
				RequestEquipWeapon();
			else
				RefreshRows();
			
			popup.Terminate();
			popup = null;
		}
	}
	
	override public void Draw ()
	{
		backgroundStripePositions = weaponBuyConfig.backgroundStripePositions;

		// draw in the right order
		DrawCreditsPopup();

		// prevent clicks into the background
		if ((popup != null) || (isRequestingFromNetwork))
			GUI.enabled = false;
		
		DrawBackground();

		DrawTitle();
		
		DrawRows();
		DrawTooltip();
		DrawButtons();
		// GUI is re-enabled only after the background, so just the popup takes input. While a
		// network request is pending no popup is drawn.
		if (isRequestingFromNetwork)
			GUI.enabled = true;
		else if (popup != null)
		{
			GUI.enabled = true;
			DrawPopup();
		}
		DrawXPAndLevel();
		DrawBloodMoney();
		
		// we need to update when we drawn since the drawing can (and does) update states
		UpdateMouseOver();
	}

	override public void Main ()
	{
		
	}
}

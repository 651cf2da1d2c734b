/*
 * Character customization menu. BuildRows turns the sorted outfit definitions that have a menu
 * descriptor into one scrolling row of buyable cells per outfit type, padded with empty cells.
 * Selecting a cell previews the equipped outfit with that item tried on the CustomizeCharacter
 * model, which RenderTextureCameras redraw into a texture. Buying goes through a popup; equipping
 * goes to the network, and the "refreshMenus" reply marks the data dirty so LateUpdate rebuilds
 * the rows while keeping scroll positions and the selection. Init resolves the config and the
 * model before any drawing; DrawRows builds the rows lazily.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CharacterMenu : MissionBaseMenu
{
	// one row per outfit type, in this order
	private static OutfitType[] ROW_TYPES = new OutfitType[] { OutfitType.SKIN, OutfitType.OUTFIT, OutfitType.HELMET, OutfitType.ACCESSORY };
	/// <summary>
	/// Index of ACCESSORY in ROW_TYPES; it must follow that array's order.
	/// </summary>
	private static int ROW_ACCESSORY = 3;

	public CharacterMenuConfigScript characterMenuConfigScript;
	public MenuOutfitDescriptors menuOutfitDescriptors;
	private CharacterMenuConfig characterMenuConfig;

	private HorizontalRow[] rows = null;
	/// <summary>
	/// -1 means nothing is selected, and GetSelectedCell then returns null.
	/// </summary>
	private int selectedRow = -1;
	private string selectedItem = string.Empty;
	private OutfitBuyPopup popup = null;
	/// <summary>
	/// Set when an equip request is sent and cleared by refreshMenus; while set, Draw disables the
	/// whole GUI.
	/// </summary>
	private bool isRequestingFromNetwork = false;
	/// <summary>
	/// Set by the network event and consumed in LateUpdate, so the rows are rebuilt once per frame
	/// at most.
	/// </summary>
	private bool dataIsDirty = false;
	/// <summary>
	/// Makes HandleSelectedItem ignore callbacks raised while RefreshRows rebuilds and scrolls rows
	/// back, so the stored selection stays as it was.
	/// </summary>
	private bool isRebuildingRows = false;

	// the preview model (rendered into menuCharacterTexture)
	private CustomizeCharacter customizeCharacter;
	private Transform characterTransform;
	/// <summary>
	/// Rotation at Init; the yaw is always applied on top of it, never accumulated into it.
	/// </summary>
	private Quaternion characterRotation;
	/// <summary>
	/// Degrees; characterYaw moves toward targetYaw in Update at the configured speed.
	/// </summary>
	private float characterYaw = 0;
	private float targetYaw = 0;

	public override void Init()
	{
		base.Init();

		if (GameplaySettings.GetInstance() == null)
			throw new Exception("Please initialize the GameplaySettings");

		if (!menuOutfitDescriptors)
			throw new Exception("Please add a menuOutfitDescriptors!");

		if (!characterMenuConfigScript)
			throw new Exception("Please assign a characterMenuConfigScript!");
		characterMenuConfig = characterMenuConfigScript.config;
		if (!characterMenuConfig.menuCharacterTexture)
			throw new Exception("Please add a menuCharacterTexture!");
		if (!characterMenuConfig.overlayTexture)
			throw new Exception("Please add a overlayTexture!");

		if (characterMenuConfigScript.skinCellConfig == null)
			throw new Exception("Please assign a skinCellConfig!");
		if (characterMenuConfigScript.outfitCellConfig == null)
			throw new Exception("Please assign a outfitCellConfig!");
		if (characterMenuConfigScript.accessoryCellConfig == null)
			throw new Exception("Please assign a accessoryCellConfig!");
		SkinBuyItem.config = characterMenuConfigScript.skinCellConfig;
		OutfitBuyItem.config = characterMenuConfigScript.outfitCellConfig;
		AccessoryBuyItem.config = characterMenuConfigScript.accessoryCellConfig;
		// The cell classes read these configs from static fields, so every cell of each class
		// shares the config assigned here.
		SkinBuyItem.config.Validate();
		OutfitBuyItem.config.Validate();
		AccessoryBuyItem.config.Validate();

		UnityEngine.Object[] customizers = FindObjectsOfType(typeof(CustomizeCharacter));
		if (customizers.Length == 0)
			throw new Exception("Please add a CustomizeCharacter to the menu scene!");
		customizeCharacter = (CustomizeCharacter)customizers[0];
		// Rotates the parent when there is one, so the whole rig around the model turns.
		characterTransform = (customizeCharacter.transform.parent != null) ? customizeCharacter.transform.parent : customizeCharacter.transform;
		characterRotation = characterTransform.rotation;
		characterYaw = 0;
		targetYaw = 0;

		title = Language.Get("MENU_CHARACTER_TITLE");

		// No rows exist yet, so this shows the equipped outfit only.
		ApplyPreview();
	}

	public override void Reset()
	{
		base.Reset();
		// An open popup is terminated and discarded.
		if (popup != null)
		{
			popup.Terminate();
			popup = null;
		}
		isRequestingFromNetwork = false;
		dataIsDirty = false;
		selectedRow = -1;
		selectedItem = string.Empty;
		// Null rows make the next DrawRows rebuild them from the user data.
		rows = null;

		// back to the equipped outfit, facing front
		if (characterTransform)
		{
			characterYaw = 0;
			targetYaw = 0;
			characterTransform.rotation = characterRotation;
		}
		// The preview needs the model, which Init resolves.
		if (customizeCharacter)
			ApplyPreview();
	}

	/// <summary>
	/// Maps a row index to its visible cell count; any index above 2 takes the accessory count.
	/// </summary>
	int GetCellsVisible(int row)
	{
		switch (row)
		{
			case 0: return characterMenuConfig.skinCellsVisible;
			case 1: return characterMenuConfig.outfitCellsVisible;
			case 2: return characterMenuConfig.helmetCellsVisible;
			default: return characterMenuConfig.accessoriesCellsVisible;
		}
	}

	int GetRowIndex(OutfitType type)
	{
		// -1 for a type that has no row.
		return System.Array.IndexOf(ROW_TYPES, type);
	}

	/// <summary>
	/// Picks the descriptor array for the type, with any other type using the accessory array, and
	/// returns the first descriptor with that name, or null when none matches or the array is null.
	/// </summary>
	public BuyableMenuDescriptor GetMenuOutfitDescriptor(OutfitType type, string name)
	{
		BuyableMenuDescriptor[] descriptors;
		switch (type)
		{
			case OutfitType.SKIN: descriptors = menuOutfitDescriptors.menuSkinDescriptors; break;
			case OutfitType.OUTFIT: descriptors = menuOutfitDescriptors.menuOutfitDescriptors; break;
			case OutfitType.HELMET: descriptors = menuOutfitDescriptors.menuHelmetDescriptors; break;
			default: descriptors = menuOutfitDescriptors.menuAccessoryDescriptors; break;
		}
		if (descriptors != null)
			foreach (BuyableMenuDescriptor descriptor in descriptors)
				if (descriptor.name == name)
					return descriptor;
		return null;
	}

	// helmets have no cell class of their own: they share the outfit cell
	BuyableCell CreateCell(OutfitType type, OutfitDefinition outfitDef, BuyableMenuDescriptor menuDesc, OutfitUserDataItem userDataItem)
	{
		if (type == OutfitType.SKIN)
			return new SkinBuyItem(outfitDef, menuDesc, userDataItem);
		if (type == OutfitType.ACCESSORY)
			return new AccessoryBuyItem(outfitDef, menuDesc, userDataItem);
		return new OutfitBuyItem(outfitDef, menuDesc, userDataItem);
	}

	/// <summary>
	/// Covers a missing cell, a filler cell built without a definition, and the row's reserved
	/// empty name.
	/// </summary>
	static bool IsEmptyCell(BuyableCell cell)
	{
		return cell == null || cell.GetBuyableDef() == null || cell.GetId() == HorizontalRow.EMPTY_CELL_NAME;
	}

	public void BuildRows()
	{
		// force the outfits to be sorted
		GameplaySettings.SortOutfitDefinitions();

		// One list per row, at the same index as its type in ROW_TYPES.
		UnityScript.Lang.Array[] itemLists = new UnityScript.Lang.Array[ROW_TYPES.Length];
		for (int i = 0; i < itemLists.Length; i++)
			itemLists[i] = new UnityScript.Lang.Array();

		foreach (OutfitDefinition outfitDef in GameplaySettings.GetOutfits())
		{
			OutfitType type = (OutfitType)outfitDef.type;
			BuyableMenuDescriptor menuDesc = GetMenuOutfitDescriptor(type, outfitDef.GetName());
			// model-only outfits (e.g. the strap) are not sold
			if (menuDesc == null)
				continue;
			// Every shown outfit gets a user data item, which carries the equipped flag.
			OutfitUserDataItem userDataItem = UserData.GetInstance().CreateOutfitUserDataItem(outfitDef);
			BuyableCell cell = CreateCell(type, outfitDef, menuDesc, userDataItem);
			cell.SetEquipped(userDataItem.equipped);
			itemLists[GetRowIndex(type)].Add(cell);
		}

		rows = new HorizontalRow[ROW_TYPES.Length];
		// A row shorter than its visible count is padded with filler cells built from nulls: 2
		// skins with 4 visible cells get 2 fillers, which IsEmptyCell then skips everywhere.
		for (int i = 0; i < rows.Length; i++)
		{
			// HACK: in case we don't have a fair amount of outfits we create some dummies to fill
			for (int n = itemLists[i].length; n < GetCellsVisible(i); n++)
				itemLists[i].Add(CreateCell(ROW_TYPES[i], null, null, null));

			rows[i] = new HorizontalRow(itemLists[i], GetCellsVisible(i), characterMenuConfig.previousButtonStyle, characterMenuConfig.nextButtonStyle, characterMenuConfig.previousButtonStyleDisabled, characterMenuConfig.nextButtonStyleDisabled);
			rows[i].SetClickedCallback(HandleClickedItem);
			// single cell rows select what they scroll to
			if (GetCellsVisible(i) == 1)
			{
				// Single cell rows start scrolled to the first equipped item of their type when
				// there is one.
				rows[i].SetSelectedCallback(HandleSelectedItem);
				UnityScript.Lang.Array equipped = UserData.GetInstance().GetEquippedOutfitNames(ROW_TYPES[i]);
				if (equipped.length > 0)
					rows[i].SetScrollPosition((string)equipped[0]);
			}
		}

		// The tooltip names the nearest unlock: locked cells at levels 12 and 8 give LEVEL 8.
		int lowestLockedLevel = GetLowestLockedLevelInRows();
		if (lowestLockedLevel > -1)
		{
			Hashtable hashtable = new Hashtable();
			hashtable["LEVEL"] = lowestLockedLevel;
			tooltip = Utils.SubstituteVariables(Language.Get("MENU_CHARACTER_TOOLTIP_MORE_AVAILABLE"), hashtable);
		}
		else
			tooltip = Language.Get("MENU_CHARACTER_TOOLTIP_UNLOCKED_EVERYTHING");
	}

	/// <summary>
	/// 9999 is a sentinel for nothing locked, turned into -1; fillers and available cells are
	/// skipped.
	/// </summary>
	public int GetLowestLockedLevelInRows()
	{
		int lowest = 9999;
		foreach (HorizontalRow row in rows)
			foreach (BuyableCell cell in row.GetItems())
				if (!IsEmptyCell(cell) && !cell.IsAvailable() && cell.GetBuyableDef().level < lowest)
					lowest = cell.GetBuyableDef().level;
		return (lowest != 9999) ? lowest : -1;
	}

	// rebuild from the user data, keeping scroll positions and the selection
	public void RefreshRows()
	{
		// Positions are saved before BuildRows replaces the rows and restored by row index, which
		// lines up because the row count is always ROW_TYPES.Length.
		int[] scrollPositions = null;
		if (rows != null)
		{
			scrollPositions = new int[rows.Length];
			for (int i = 0; i < rows.Length; i++)
				scrollPositions[i] = rows[i].GetScrollPosition();
		}

		isRebuildingRows = true;
		BuildRows();
		if (scrollPositions != null)
			for (int i = 0; i < rows.Length; i++)
				rows[i].SetScrollPosition(scrollPositions[i]);
		isRebuildingRows = false;

		// Multi cell rows get their highlight back; single cell rows show the selection through
		// their scroll position.
		if (selectedRow >= 0 && GetCellsVisible(selectedRow) > 1)
			rows[selectedRow].SetItemSelected(selectedItem);
		ApplyPreview();
	}

	/// <summary>
	/// Compares by reference and returns -1 when no row holds the cell.
	/// </summary>
	int GetRowOfCell(BuyableCell cell)
	{
		for (int i = 0; i < rows.Length; i++)
			foreach (object item in rows[i].GetItems())
				if (item == cell)
					return i;
		return -1;
	}

	/// <summary>
	/// Returns the first cell of the selected row with the selected id, or null for a filler, for
	/// no selection or when a rebuild dropped the item.
	/// </summary>
	BuyableCell GetSelectedCell()
	{
		if (rows == null || selectedRow < 0)
			return null;
		foreach (BuyableCell cell in rows[selectedRow].GetItems())
			if (cell.GetId() == selectedItem)
				return IsEmptyCell(cell) ? null : cell;
		return null;
	}

	// handle the clicked UI item
	public void HandleClickedItem(BuyableCell cell)
	{
		// Clicks on fillers change nothing and make no sound.
		if (IsEmptyCell(cell))
			return;
		SelectItem(GetRowOfCell(cell), cell.GetId());
		PlaySelectSound();
	}

	// a single cell row scrolled to this item
	public void HandleSelectedItem(BuyableCell cell)
	{
		// No sound here, since scrolling a row triggers this without a click.
		if (isRebuildingRows || IsEmptyCell(cell))
			return;
		SelectItem(GetRowOfCell(cell), cell.GetId());
	}

	// names are unique only within a row: select in that row, clear the other multi cell rows
	void SelectItem(int row, string itemId)
	{
		// Every multi cell row is updated, so only the chosen row keeps a highlight.
		selectedRow = row;
		selectedItem = itemId;
		for (int i = 0; i < rows.Length; i++)
			if (GetCellsVisible(i) > 1)
				rows[i].SetItemSelected((i == row) ? itemId : string.Empty);
		ApplyPreview();
	}

	// the equipped outfit with the selected item tried on
	void ApplyPreview()
	{
		// names holds skin, outfit and helmet, the first three ROW_TYPES, while accessories stay a
		// list because several can be worn.
		UserData userData = UserData.GetInstance();
		string[] names = new string[3];
		for (int i = 0; i < names.Length; i++)
		{
			UnityScript.Lang.Array equipped = userData.GetEquippedOutfitNames(ROW_TYPES[i]);
			// The first equipped name, or empty when nothing of that type is worn.
			names[i] = (equipped.length > 0) ? (string)equipped[0] : string.Empty;
		}
		UnityScript.Lang.Array accessories = userData.GetEquippedOutfitNames(OutfitType.ACCESSORY);

		BuyableCell cell = GetSelectedCell();
		if (cell != null)
		{
			// A selected accessory is added to the worn ones unless it is worn already; in other
			// rows it replaces that slot, so selecting helmet X puts X into names[2].
			if (selectedRow == ROW_ACCESSORY)
			{
				if (!cell.IsEquipped())
					accessories.Add(selectedItem);
			}
			else
				names[selectedRow] = selectedItem;
		}

		customizeCharacter.ApplyOutfit(names[0], names[1], names[2], accessories);
		UpdateCharacterTexture();
	}

	/// <summary>
	/// Flags every RenderTextureCamera in the scene to redraw, so the texture shows the changed
	/// model.
	/// </summary>
	void UpdateCharacterTexture()
	{
		foreach (RenderTextureCamera renderTextureCamera in FindObjectsOfType(typeof(RenderTextureCamera)))
			renderTextureCamera.needsUpdate = true;
	}

	// the model turns toward the target angle
	public void Update()
	{
		// Nothing to do while the model rests at its target angle.
		if (!characterTransform || characterYaw == targetYaw)
			return;

		// Degrees for this frame: speed 180 at deltaTime 0.02 gives 3.6, so a 90 degree turn takes
		// 25 frames.
		float step = characterMenuConfig.characterRotationSpeed * Time.deltaTime;
		// Snapping when within one step stops the yaw from overshooting and swinging around the
		// target.
		if (Mathf.Abs(targetYaw - characterYaw) <= step)
			characterYaw = targetYaw;
		else
			characterYaw += Mathf.Sign(targetYaw - characterYaw) * step;
		characterTransform.rotation = characterRotation * Quaternion.Euler(0, characterYaw, 0);
		UpdateCharacterTexture();
	}

	public void LateUpdate()
	{
		// Cleared before the rebuild, so a refresh arriving during it marks the data again.
		if (dataIsDirty)
		{
			dataIsDirty = false;
			RefreshRows();
		}
	}

	// user data changes (bought, equipped) only send refreshMenus
	override public void ParseNetworkEvent(String data)
	{
		base.ParseNetworkEvent(data);

		if (data == "refreshMenus")
		{
			dataIsDirty = true;
			// The reply ends the pending request and unlocks the GUI.
			isRequestingFromNetwork = false;
		}
	}

	public void RequestEquipOutfit(OutfitType type, string outfitId, bool equip)
	{
		// The GUI stays locked until the refreshMenus reply arrives.
		isRequestingFromNetwork = true;
		if (equip)
			Persistent.GetNWC().EquipOutfit(type, outfitId);
		else
			Persistent.GetNWC().UnequipOutfit(type, outfitId);
		Persistent.GetPlatform().EvaluateOutfit();
	}

	public void ShowPopup(BuyableCell cell)
	{
		// The popup is built from the cell's definition, descriptor and user data, and Draw shows
		// it until it reports done.
		popup = new OutfitBuyPopup((OutfitType)cell.GetBuyableDef().type, cell.IsBuyable(), cell.GetBuyableMenuDescriptor(), (OutfitDefinition)cell.GetBuyableDef(), (OutfitUserDataItem)cell.GetBuyableUserData());
	}

	public void DrawCharacter()
	{
		GUI.DrawTexture(characterMenuConfig.characterRect, characterMenuConfig.menuCharacterTexture);

		// Clicks add up in targetYaw, and Update turns toward the sum.
		if (GUI.Button(characterMenuConfig.characterRotateLeftRect, new GUIContent(string.Empty, "CharacterRotateLeft"), characterMenuConfig.previousButtonStyle))
		{
			targetYaw += characterMenuConfig.characterRotationStep;
			PlaySelectSound();
		}
		SGUI.Label(characterMenuConfig.characterRotateLabelRect, Language.Get("MENU_CHARACTER_ROTATE"), characterMenuConfig.rotateLabelStyle);
		if (GUI.Button(characterMenuConfig.characterRotateRightRect, new GUIContent(string.Empty, "CharacterRotateRight"), characterMenuConfig.nextButtonStyle))
		{
			targetYaw -= characterMenuConfig.characterRotationStep;
			PlaySelectSound();
		}
	}

	public void DrawRows()
	{
		if (rows == null)
			RefreshRows();

		CharacterMenuConfig cfg = characterMenuConfig;
		SGUI.Label(cfg.skinLabelRect, Language.Get("MENU_CHARACTER_SKIN"), cfg.rowLabelStyle);
		rows[0].Draw(cfg.skinRowRect, cfg.skinTextureSize, cfg.skinDescriptionRect);

		SGUI.Label(cfg.outfitLabelRect, Language.Get("MENU_CHARACTER_OUTFIT"), cfg.rowLabelStyle);
		rows[1].Draw(cfg.outfitRowRect, cfg.outfitTextureSize, cfg.outfitDescriptionRect);

		// the helmet row has no description rect of its own
		SGUI.Label(cfg.helmetLabelRect, Language.Get("MENU_CHARACTER_HELMET"), cfg.rowLabelStyle);
		rows[2].Draw(cfg.helmetRowRect, cfg.helmetTextureSize, cfg.outfitDescriptionRect);

		SGUI.Label(cfg.accessoriesLabelRect, Language.Get("MENU_CHARACTER_ACCESSORIES"), cfg.rowLabelStyle);
		rows[3].Draw(cfg.accessoriesRowRect, cfg.accessoriesTextureSize, cfg.accessoriesDescriptionRect);
	}

	public void DrawButtons()
	{
		// back
		if (SGUI.Button(characterMenuConfig.doneButtonRect, Language.Get("MENU_CHARACTER_BUTTON_DONE"), GetButtonStyle()))
		{
			isDone = true;
			PlaySelectSound();
		}

		// Buy is disabled with no selection, for a locked item or for one already collected.
		BuyableCell cell = GetSelectedCell();
		bool wasEnabled = GUI.enabled;

		// buy
		if (cell == null || !cell.IsAvailable() || cell.IsCollected())
			GUI.enabled = false;
		if (SGUI.Button(characterMenuConfig.buyButtonRect, Language.Get("MENU_CHARACTER_BUTTON_BUY"), GetButtonStyle()))
			ShowPopup(cell);
		GUI.enabled = wasEnabled;

		// equip, or unequip a worn accessory (only accessories can be taken off)
		bool unequip = (cell != null) && (selectedRow == ROW_ACCESSORY) && cell.IsEquipped();
		// Equip is enabled only for a collected item that isn't worn, or for a worn accessory,
		// which gets the unequip label.
		if (cell == null || !cell.IsCollected() || (cell.IsEquipped() && !unequip))
			GUI.enabled = false;
		// The style's text colors are saved and restored around this button, so later buttons with
		// the same style keep their own colors.
		GUIStyle bs = GetButtonStyle();
		Color textColor = bs.normal.textColor;
		Color textColorOver = bs.hover.textColor;
		bs.normal.textColor = characterMenuConfig.equipButtonTextColor;
		bs.hover.textColor = characterMenuConfig.equipButtonTextColor;
		if (SGUI.Button(characterMenuConfig.equipButtonRect, Language.Get(unequip ? "MENU_CHARACTER_BUTTON_UNEQUIP" : "MENU_CHARACTER_BUTTON_EQUIP"), bs))
		{
			// cell is not null here, because the button is disabled and can't be clicked
			// otherwise.
			RequestEquipOutfit((OutfitType)cell.GetBuyableDef().type, cell.GetId(), !unequip);
			PlaySelectSound();
		}
		bs.normal.textColor = textColor;
		bs.hover.textColor = textColorOver;
		GUI.enabled = wasEnabled;
	}

	public void DrawPopup()
	{
		// The overlay is drawn with the identity matrix to cover the whole screen, then the menu's
		// matrix is restored for the popup.
		Matrix4x4 savedMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.identity;

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), characterMenuConfig.overlayTexture);

		GUI.matrix = savedMatrix;

		popup.Draw();
		if (popup.IsDone())
		{
			// After a purchase the item is equipped and the refreshMenus reply rebuilds the rows;
			// after a cancel they are rebuilt at once.
			bool bought = popup.HasBoughtOutfit();
			popup.Terminate();
			popup = null;

			// on success wear it
			if (bought)
				RequestEquipOutfit(ROW_TYPES[selectedRow], selectedItem, true);
			else
				RefreshRows();
		}
	}

	public override void Draw()
	{
		// Draw calls run back to front, each painting over the one before.
		backgroundStripePositions = characterMenuConfig.backgroundStripePositions;

		// draw in the right order
		DrawCreditsPopup();

		// prevent clicks into the background
		if ((popup != null) || (isRequestingFromNetwork))
			GUI.enabled = false;

		// While a popup or a request is open, everything from here on draws disabled and takes no
		// clicks.
		DrawBackground();

		DrawTitle();

		DrawCharacter();
		DrawRows();
		DrawTooltip();
		DrawButtons();
		// GUI comes back on, and the popup is drawn interactive only when no request is pending.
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
}

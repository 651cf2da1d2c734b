/*
 * Menu cell for one weapon in the buy screen: it extends BuyableCell with the weapon's definition
 * and saved data and draws the ammo count over the base cell. Cells built with all-null arguments
 * act as filler.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class WeaponBuyItem : BuyableCell
{
	/// <summary>
	/// Shared by every item and copied into baseConfig by the constructor, so it must be set before
	/// items are built; WeaponBuyMenu.Init sets it.
	/// </summary>
	public static WeaponBuyConfig config;
	private int ammo;
	private WeaponDefinition weaponDef;
	private WeaponUserData weaponUserData;

	public WeaponBuyItem(WeaponDefinition weaponDef, MenuWeaponDescriptor weaponDescriptor, WeaponUserData weaponUserData) : base(weaponDescriptor, weaponDef, weaponUserData)
	{
		// Writes the equipped flag from UserData back into the saved weapon data each time a cell
		// is built.
		if (weaponUserData != null)
			weaponUserData.equipped = ((weaponDef != null) && UserData.GetInstance().IsEquipped(weaponDef.GetName()));
		ammo = (weaponUserData == null) ? 0 : weaponUserData.ammo;
		this.weaponDef = weaponDef;
		this.weaponUserData = weaponUserData;
		baseConfig = config;
	}

	public WeaponDefinition GetWeaponDef()
	{
		return weaponDef;
	}
	
	public WeaponUserData GetWeaponUserData()
	{
		return weaponUserData;
	}
	
	public override void Draw( Rect rect, Rect textureRect, Rect descriptionRect )
	{
		base.Draw( rect, textureRect, descriptionRect );
		
		if (!available)
			return;
		
		Rect cellAmmoRect = config.cellAmmoRect;
		cellAmmoRect.x += rect.x;
		cellAmmoRect.y += rect.y;
		
		// maxAmmo is -1 for filler cells. A maximum of 0 shows the infinite label instead of a
		// number. Only a positive maximum with zero ammo gets the warning colour.
		int maxAmmo = ((weaponDef == null) ? -1 : weaponDef.GetMaxAmmo());
		GUIStyle labelStyle = config.cellLabelStyle;
		var oldRGB = labelStyle.normal.textColor;
		if ((ammo == 0) && (maxAmmo > 0))
			labelStyle.normal.textColor = config.cellAmmoZeroColor;
		SGUI.Label(cellAmmoRect, ((maxAmmo != 0) ? Utils.NumberToString(ammo) : Language.Get("MENU_WEAPON_BUY_AMMO_INFINITE")), config.cellLabelStyle);
		labelStyle.normal.textColor = oldRGB;
	}
}

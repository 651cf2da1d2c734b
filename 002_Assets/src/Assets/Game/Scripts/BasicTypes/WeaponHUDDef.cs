/*
 * Serializable layout values for drawing one weapon's icon, ammo and clip on the HUD.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class WeaponHUDDef {
	public string   name;
	public Vector2  weaponSpacer;
	public Vector2  ammoSpacer;
	public Vector2  clipSpacer;
	public Vector2  ammoSize;
	public Rect     weaponRect;
}

/*
 * Adds accuracy, damage and clip size figures to a buyable menu entry.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class MenuWeaponDescriptor : BuyableMenuDescriptor {
	public int  accuracy;
	public int  damage;
	public int  clipSize;
}

/*
 * Serializable name and menu texture for an item shown in a purchase menu.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class BuyableMenuDescriptor {
	public string     name;
	public Texture2D  menuTexture;
}

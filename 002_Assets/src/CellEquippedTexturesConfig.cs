/*
 * Serializable group of six textures: equipped and non-equipped variants, each with default,
 * selected and hover states.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CellEquippedTexturesConfig {
	public Texture2D equippedDefaultTex = null;
	public Texture2D equippedSelectedTex = null;
	public Texture2D equippedHoverTex = null;
	public Texture2D nonEquippedDefaultTex = null;
	public Texture2D nonEquippedSelectedTex = null;
	public Texture2D nonEquippedHoverTex = null;
}

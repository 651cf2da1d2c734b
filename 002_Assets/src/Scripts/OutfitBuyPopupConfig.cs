/*
 * Serializable data with default texture offsets and sizes for outfits (128 by 64) and accessories
 * (128 by 128), plus a description rectangle.
 */
using UnityEngine;

[System.Serializable]
[Editor]
public class OutfitBuyPopupConfig
{
    public int textureTopOutfits = 45;
    public int textureTopAccessories = 45;
    
    public int textureLeftOutfits = 0;
    public int textureLeftAccessories = 0;

    public Vector2 textureSizeOutfit = new Vector2(128, 64);
    public Vector2 textureSizeAccessory = new Vector2(128, 128);
    
    public Rect descriptionRect = new Rect(25, 178, 240, 35);
}

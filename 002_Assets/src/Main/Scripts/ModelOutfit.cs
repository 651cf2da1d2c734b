/*
 * Serializable outfit records keyed by name and OutfitType; each subclass adds its own assets,
 * such as skin, boot, cloth, kevlar or helmet materials, or an accessory object with its attach
 * point.
 */
using UnityEngine;

[System.Serializable]
public class ModelOutfit
{
	public string name;

	public OutfitType type;
}

[System.Serializable]
public class ModelOutfitSkin : ModelOutfit
{
	public Material skin;
}

[System.Serializable]
public class ModelOutfitOutfit : ModelOutfit
{
	public Material boots;

	public Material cloth;

	public Material kevlar;
}

[System.Serializable]
public class ModelOutfitHelmet : ModelOutfit
{
	public Material helmetMaterial;
}

[System.Serializable]
public class ModelOutfitAccessory : ModelOutfit
{
	public GameObject gameObject;

	public AccessoryAttachPoint attachPoint;

	public bool needsStrap;
}

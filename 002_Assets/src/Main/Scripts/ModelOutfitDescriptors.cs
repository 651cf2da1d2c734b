/*
 * Holds one table of outfit records per kind and looks a record up by kind and name.
 */
using UnityEngine;

[System.Serializable]
public class ModelOutfitDescriptors : MonoBehaviour
{
	public ModelOutfitSkin[] skins;
	public ModelOutfitOutfit[] outfits;
	public ModelOutfitHelmet[] helmets;
	public ModelOutfitAccessory[] accessories;

	public ModelOutfit GetModelOutfit(OutfitType type, string name)
	{
		ModelOutfit[] outfits = null;
		// The switch picks the table for the requested kind; an OutfitType without a case here
		// leaves the array null.
		switch (type)
		{
			case OutfitType.SKIN:
				outfits = this.skins;
				break;
			case OutfitType.OUTFIT:
				outfits = this.outfits;
				break;
			case OutfitType.HELMET:
				outfits = this.helmets;
				break;
			case OutfitType.ACCESSORY:
				outfits = this.accessories;
				break;
		}

		// Linear scan that returns the first exact, case-sensitive name match, or null when no
		// entry matches.
		for (int i = 0; i < outfits.Length; i++)
		{
			var outfit = outfits[i];
			if (outfit.name == name)
			{
				return outfit;
			}
		}

		return null;
	}
}

/*
 * Holds inspector-set menu entries for four outfit categories: skins, outfits, helmets,
 * accessories.
 */
using UnityEngine;

[System.Serializable]
public class MenuOutfitDescriptors : MonoBehaviour
{
	public BuyableMenuDescriptor[] menuSkinDescriptors;
	public BuyableMenuDescriptor[] menuOutfitDescriptors;
	public BuyableMenuDescriptor[] menuHelmetDescriptors;
	public BuyableMenuDescriptor[] menuAccessoryDescriptors;
}

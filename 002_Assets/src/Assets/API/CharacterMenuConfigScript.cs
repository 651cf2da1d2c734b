/*
 * Holds the character menu layout and the skin, outfit and accessory cell settings on a scene
 * object.
 */
using UnityEngine;

[System.Serializable]
public class CharacterMenuConfigScript : MonoBehaviour {
	public CharacterMenuConfig config;
	public BuyableCellConfig skinCellConfig;
	public BuyableCellConfig outfitCellConfig;
	public BuyableCellConfig accessoryCellConfig;
}

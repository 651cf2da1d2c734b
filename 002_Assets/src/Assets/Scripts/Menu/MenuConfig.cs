/*
 * Groups the configuration objects for the credits, item, weapon and outfit buy popups on one
 * scene component.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuConfig : MonoBehaviour {
    public CreditsPopupConfig creditsPopupConfig;
    public ItemBuyPopupConfig itemBuyPopupConfig;
    public WeaponBuyPopupConfig weaponBuyPopupConfig;
    public OutfitBuyPopupConfig outfitBuyPopupConfig;
}

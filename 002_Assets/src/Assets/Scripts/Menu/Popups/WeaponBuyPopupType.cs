/// <summary>
/// Variants of the weapon buy popup: buyable, short of money or hollow points, or ammo.
/// </summary>
public enum WeaponBuyPopupType {
	BuyWeaponAvailable,
	BuyWeaponNotAvailableMoney,
	BuyWeaponNotAvailableHollowPoints,
	BuyAmmo
}

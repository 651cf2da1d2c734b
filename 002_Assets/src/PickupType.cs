/// <summary>
/// Pickup kinds; Scenes.PickupPrefab builds Ammo as AmmoPickup, Repair as ToolboxPickup.
/// </summary>
public enum PickupType {
	Ammo,
	Repair
}

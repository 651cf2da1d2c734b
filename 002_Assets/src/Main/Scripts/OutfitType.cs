/// <summary>
/// Four outfit kinds, numbered 0 to 3 in declared order.
/// </summary>
public enum OutfitType {
	SKIN,
	OUTFIT,
	HELMET,
	ACCESSORY
}

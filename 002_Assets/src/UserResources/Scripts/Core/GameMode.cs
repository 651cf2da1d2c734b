/// <summary>
/// Four game modes; the Bus scene uses TRIGGERS and the Chickens scene uses CHICKENS.
/// </summary>
public enum GameMode {
	WAVES,
	ENDLESS,
	TRIGGERS,
	CHICKENS
}

// Threat levels, lowest first: the value indexes every per-difficulty array (GlobalSettings, WeaponDefinition).
public enum Difficulty {
	LOW,
	MEDIUM,
	HIGH,
	EXTREME
}

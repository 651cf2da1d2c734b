public enum Difficulty {
	// lowest first: the value indexes every per-difficulty array (GlobalSettings, WeaponDefinition)
	LOW,
	MEDIUM,
	HIGH,
	EXTREME
}

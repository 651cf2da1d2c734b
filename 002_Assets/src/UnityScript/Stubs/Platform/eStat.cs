public enum eStat {
	KILLS
}

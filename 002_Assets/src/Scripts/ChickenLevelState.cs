/// <summary>
/// The chicken mission's two stages: first every chicken group, then the boss.
/// </summary>
public enum ChickenLevelState {
	KILL_ALL_CHICKENS,
	KILL_BOSS
}

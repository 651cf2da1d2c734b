/// <summary>
/// Three protect modes; the Bus scene uses CIVILIANS and the Chickens scene uses NONE.
/// </summary>
public enum ProtectMode {
	NONE,
	CIVILIANS,
	TIMED_COUNTER
}

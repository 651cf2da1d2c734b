/// <summary>
/// Named weapon states, from NOCHANGE through START and STOP.
/// </summary>
public enum WeaponState {
	NOCHANGE,
	IDLE,
	SHOOT,
	SHOOTLEFT,
	RELOAD,
	EMPTY,
	START,
	STOP
}

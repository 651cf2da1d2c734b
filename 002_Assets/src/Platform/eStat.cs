/// <summary>
/// Integer stat keys for GetStatInt and SetStatInt; KILLS is the only one.
/// </summary>
public enum eStat {
	KILLS
}

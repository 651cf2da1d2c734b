/// <summary>
/// Three states, numbered 0, 1 and 2 in declared order.
/// </summary>
public enum eState {
	QUICKGUESS,
	SAFEGUESS,
	OVERRIDE
}

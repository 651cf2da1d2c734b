/// <summary>
/// Enemy kinds. At the door an Exploder explodes, and the others stop to shoot.
/// </summary>
public enum EnemyType {
	AK47,
	RPG,
	Exploder
}

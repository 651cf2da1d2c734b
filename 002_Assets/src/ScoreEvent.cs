// KILL and HEADSHOT (raised by EnemyScript) are the same events as BODY and HEAD (counted by ScoreSystem).
public enum ScoreEvent {
	NONE,
	BODY,
	HEAD,
	EXPLODE,
	KILL = BODY,
	HEADSHOT = HEAD
}

public enum ScoreEvent {
	NONE,
	BODY,
	HEAD,
	EXPLODE,
	// raised by EnemyScript; the same events as BODY and HEAD, which ScoreSystem counts
	KILL = BODY,
	HEADSHOT = HEAD
}

using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Wave {
	public EnemyType[] enemies;		// sent in this order
	public WavePath[] paths;		// enemy k walks paths[k % paths.Length]
	public float waitTime = 10;		// seconds before the wave starts, times GlobalSettings.GetWaveWaitTimeFactor()
	public float spawnInterval = 1;	// seconds between two enemies of the wave

	private List<GameObject> spawned = new List<GameObject>();

	public void Add(GameObject enemy) {
		spawned.RemoveAll(go => !go);
		spawned.Add(enemy);
	}

	public List<GameObject> GetEnemies() {
		return spawned;
	}
}

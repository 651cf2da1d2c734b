/*
 * Scene singleton that sends enemies along WavePaths once FLSystem exists. In TRIGGERS mode the
 * coroutine only checks triggerWave and ends, leaving SpawnWave calls to send triggerWave's
 * enemies along a given path. In WAVES and ENDLESS it walks the waves array in order while the
 * round is in game. Every enemy comes from FLSystem.CreateEnemy, starts at its path's first node,
 * gets a path evaluator and is added to the shared wave, which Update logs in debug mode.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class WaveSpawner : MonoBehaviour {
	public Wave[] waves;		// WAVES/ENDLESS: in order; after the last one it is repeated until the round ends
	public Wave triggerWave;	// TRIGGERS: the enemies (and interval) SpawnWave(path) sends along path

	private static WaveSpawner instance;
	private Wave wave = new Wave();	// every enemy sent so far (radar, music)

	public static WaveSpawner GetInstance() {
		return instance;
	}

	public Wave GetWave() {
		return wave;
	}

	public void Awake() {
		// A second spawner in the scene throws here instead of replacing the first.
		if (instance) throw new Exception("Singleton initialized twice");
		instance = this;
	}

	public void OnDestroy() {
		// Only the registered instance clears the static, so destroying another spawner leaves it
		// intact.
		if (instance == this) instance = null;
	}

	public void Start() {
		StartCoroutine(SpawnWaves());
	}

	private static bool InGame() {
		FLSystem sys = FLSystem.GetInstance();
		return sys && sys.GetEndSequenceMode() == FLSystem.ESM_INGAME;
	}

	private IEnumerator SpawnWaves() {
		while (!FLSystem.GetInstance()) yield return null;
		yield return null;	// FLSystem's first frame may still swap the enemy prefabs (XmasLevelInit)

		FLSystem sys = FLSystem.GetInstance();
		GameMode mode = sys.GetGameMode();
		if (mode == GameMode.TRIGGERS) {
			if (triggerWave == null || triggerWave.enemies == null || triggerWave.enemies.Length == 0) throw new Exception("Please assign triggerWave");
			yield break;
		}
		if (mode != GameMode.WAVES && mode != GameMode.ENDLESS) yield break;

		if (waves == null || waves.Length == 0) throw new Exception("Please assign waves");
		foreach (Wave w in waves) {
			if (w.enemies == null || w.enemies.Length == 0 || w.paths == null || w.paths.Length == 0) throw new Exception("Please assign enemies and paths to every wave");
		}

		// The skip number is 1-based and clamped: with 5 waves, 0 gives index 0 and 7 gives index
		// 4.
		int index = sys.skipToWaveMode ? Mathf.Clamp(sys.skipToWaveModeNumber - 1, 0, waves.Length - 1) : 0;
		// InGame is checked again before each enemy, so a round that ends mid-wave stops spawning.
		while (InGame()) {
			Wave w = waves[index];
			yield return new WaitForSeconds(w.waitTime * GameplaySettings.GetGlobals().GetWaveWaitTimeFactor());
			for (int k = 0; k < w.enemies.Length && InGame(); k++) {
				Spawn(w.enemies[k], w.paths[k % w.paths.Length]);
				yield return new WaitForSeconds(w.spawnInterval);
			}
			// The index stops at the last wave, so that wave repeats for as long as the loop runs.
			if (index < waves.Length - 1) index++;
		}
	}

	/// <summary>
	/// Each call starts its own coroutine, so calls for several paths spawn at the same time.
	/// </summary>
	public void SpawnWave(WavePath path) {
		StartCoroutine(SpawnAlong(path));
	}

	private IEnumerator SpawnAlong(WavePath path) {
		for (int k = 0; k < triggerWave.enemies.Length && InGame(); k++) {
			Spawn(triggerWave.enemies[k], path);
			yield return new WaitForSeconds(triggerWave.spawnInterval);
		}
	}

	private void Spawn(EnemyType type, WavePath path) {
		GameObject go = FLSystem.GetInstance().CreateEnemy(type);
		// Node 0 is never null here, because WavePath.Awake throws for a path without children.
		go.transform.position = path.GetNode(0).transform.position;
		((EnemyScript) go.GetComponent(typeof(EnemyScript))).CreatePathEvaluator(path);
		wave.Add(go);
	}

	public void Update() {
		FLSystem sys = FLSystem.GetInstance();
		if (sys && sys.debugEnemyHPMode) {
			foreach (GameObject go in wave.GetEnemies()) {
				if (go) FLSystem.Log(((EnemyScript) go.GetComponent(typeof(EnemyScript))).GetInfo());
			}
		}
	}
}

/*
 * Steers one enemy along a WavePath, one Update per frame. The enemy heads for node nodeIndex,
 * starting at 1, and moves on once it is within a frame's step plus 1. After the last node it
 * heads for the town hall door, where an Exploder explodes and any other enemy stops and shoots
 * the door. If there is no town hall shoot collider, the enemy vanishes instead. Once done is set,
 * Update does nothing.
 */
using UnityEngine;
using System;

public class PathEvaluator {
	static float doorRadius = 3;

	private GameObject go;
	private EnemyScript enemy;
	private WavePath path;
	private int nodeIndex = 1;
	private float distance = 0;
	private bool done = false;

	public PathEvaluator(GameObject go, EnemyScript enemy, WavePath path) {
		this.go = go;
		this.enemy = enemy;
		this.path = path;
	}

	public void Update() {
		if (done) return;
		FLSystem flSystem = FLSystem.GetInstance();
		Vector3 pos = go.transform.position;
		//one frame's step plus a margin, so that the enemy cannot step over a node
		float radius = enemy.runSpeed * Time.deltaTime + 1;

		GameObject node = path.GetNode(nodeIndex);
		Vector3 target;
		if (node) {
			target = node.transform.position;
			distance = Utils.GetAtlasDistance(pos, target);
			if (distance < radius) nodeIndex++;
		}else if (flSystem.GetTownhallShootCollider()) {
			target = flSystem.GetTownhallDoorPosition();
			distance = Utils.GetAtlasDistance(pos, target);
			// The door counts as reached 3 units further out; for example, speed 5 at 0.02 s gives
			// 0.1 + 1 + 3 = 4.1.
			if (distance < radius + doorRadius) {
				done = true;
				if (enemy.enemyType == EnemyType.Exploder) {
					enemy.Explode();
				}else{
					enemy.SetWalkSpeed(0);
					enemy.SetShootDoorMode();
				}
				return;
			}
		}else{
			done = true;
			enemy.Vanish();
			return;
		}

		Vector3 dir = target - pos;
		// Only x and z steer the enemy, so height differences do not tilt the walk vector.
		enemy.SetWalkVector(new Vector2(dir.x, dir.z).normalized);
	}

	public string GetInfo() {
		return (path.GetNode(nodeIndex) ? "node " + nodeIndex : "door") + " d=" + distance + (done ? " done" : "");
	}
}

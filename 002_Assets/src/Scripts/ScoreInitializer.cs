/*
 * Waits each frame until Persistent.Bootstrap returns false, then activates the disabled score
 * node and destroys its own GameObject once.
 */
using UnityEngine;

[System.Serializable]
public class ScoreInitializer : MonoBehaviour {
	public GameObject persistentPrefab = null;
	public Transform scoreNode = null;

	private bool isFlaggedForDestruction = false;
	
	public void Awake() {
		if (!scoreNode) throw new System.Exception("Please assign scoreNode");
		if (!persistentPrefab) throw new System.Exception("Please assign persistentPrefab");
		// scoreNode must start inactive so it stays hidden until Bootstrap returns false.
		if (scoreNode.gameObject.active) throw new System.Exception("Please disable scoreNode");
	}
	
	private void StartScoreMenuAndDestroy()
	{
		if (isFlaggedForDestruction) return;
		
		Utils.SetActiveChecked(scoreNode, true);
		Destroy(gameObject);
		
		// Blocks a second activation, since Destroy takes effect only after the current frame's
		// updates.
		isFlaggedForDestruction = true;
	}
	
	public void Update() {
		if (!Persistent.Bootstrap(persistentPrefab) && !isFlaggedForDestruction) {
			StartScoreMenuAndDestroy();
		}
	}
}

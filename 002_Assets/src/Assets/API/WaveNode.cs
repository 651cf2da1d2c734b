using UnityEngine;
using System;

[System.Serializable]
public class WaveNode : MonoBehaviour {
	public BehaviourType nodeType = BehaviourType.TRIGGER_PATH;
	public int numTriggerPaths = 0;		// TRIGGER_PATH: the first numTriggerPaths of triggerPaths get a wave
	public WavePath[] triggerPaths;
	public float data = 0;				// WAIT: seconds
	public GameObject go;				// ENABLE_DISABLE_MESHES: carries EnableDisableMeshes

	public void Awake() {
		if (nodeType == BehaviourType.TRIGGER_PATH && (triggerPaths == null || numTriggerPaths > triggerPaths.Length)) throw new Exception("Please assign triggerPaths");
	}
}

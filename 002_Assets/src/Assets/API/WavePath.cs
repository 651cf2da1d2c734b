/*
 * Collects the children of this object, in transform order, as path nodes on Awake, and returns
 * them by index, with null outside the range.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class WavePath : MonoBehaviour {
	private GameObject[] nodes;

	public void Awake() {
		List<GameObject> list = new List<GameObject>();
		foreach (Transform child in transform) list.Add(child.gameObject);
		if (list.Count == 0) throw new Exception("Please assign nodes (children) to the path " + name);
		nodes = list.ToArray();
	}

	public GameObject GetNode(int i) {
		return i >= 0 && i < nodes.Length ? nodes[i] : null;
	}
}

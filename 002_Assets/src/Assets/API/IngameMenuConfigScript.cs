/*
 * Attaches an IngameMenuConfig to a scene object so its values are set there.
 */
using UnityEngine;

[System.Serializable]
public class IngameMenuConfigScript : MonoBehaviour {
	public IngameMenuConfig config;
}

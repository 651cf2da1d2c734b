/*
 * Attaches a HighscoreMenuConfig to a scene object so its values are set there.
 */
using UnityEngine;

[System.Serializable]
public class HighscoreMenuConfigScript : MonoBehaviour {
	public HighscoreMenuConfig config;
}

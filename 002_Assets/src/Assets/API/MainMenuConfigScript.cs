/*
 * Attaches a MainMenuConfig to a scene object so its values are set there.
 */
using UnityEngine;

[System.Serializable]
public class MainMenuConfigScript : MonoBehaviour {
	public MainMenuConfig config;
}

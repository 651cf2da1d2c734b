/*
 * Attaches a HelpMenuConfig to a scene object so its values are set there.
 */
using UnityEngine;

[System.Serializable]
public class HelpMenuConfigScript : MonoBehaviour {
	public HelpMenuConfig config;
}

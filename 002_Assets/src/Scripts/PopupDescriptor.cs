/*
 * Serializable entry pairing a string id with a texture, listed by PopupConfig.
 */
using UnityEngine;

[System.Serializable]
[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public class PopupDescriptor {
	public string id = null;
	public Texture2D texture = null;
}

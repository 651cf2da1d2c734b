/*
 * A PickerOption subtype that also holds one Texture2D.
 */
using System;
using UnityEngine;

[System.Serializable, Editor]
public class TexturePickerOption : PickerOption {
	public Texture2D texture;
}

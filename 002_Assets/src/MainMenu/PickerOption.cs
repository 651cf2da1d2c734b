/*
 * Serializable picker entry: enabled flag, string, and translation prefix.
 */
using System;
using UnityEngine;

[Serializable]
[EditorAttribute]
public class PickerOption
{
	public bool enabled = true;

	public string @string = string.Empty;

	public string stringTranslationPrefix = string.Empty;
}

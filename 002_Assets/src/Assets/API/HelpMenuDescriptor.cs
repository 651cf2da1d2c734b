/*
 * Serializable pair of a help page title and its texture.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class HelpMenuDescriptor {
	public String title;
	public Texture2D texture;
}

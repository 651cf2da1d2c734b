/*
 * Sets the in-game menu window rectangle, button rectangle, button spacing and window style.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class IngameMenuConfig {
	public Rect ingameMenuRect = new Rect(200, 70, 240, 235);
	public int ingameMenuSpacer = 34;
	public Rect ingameMenuButtonsRect = new Rect(36, 70, 170, 25);

	public GUIStyle windowStyle;
}

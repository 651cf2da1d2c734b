/*
 * Serializable main-menu layout: character and button rects, button spacing, a help offset, and a
 * styled quit button.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class MainMenuConfig {
	public Rect characterRect = new Rect(0, 0, 512, 512);
	public int mainMenuSpacer = 33;
	public Rect mainMenuButtonsRect = new Rect(198, 34, 190, 25);
	public int mainMenuHelpOptionsOffset = 1;
	public Rect quitButtonRect = new Rect();
	public GUIStyle quitButtonStyle;
}

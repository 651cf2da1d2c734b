/*
 * Pause menu that draws a window of four buttons and can hand drawing over to a help or options
 * submenu found on the same object. Init must run first: it reads the config and requires both
 * submenus to exist and start disabled. OnGUI draws either the active submenu or the pause window.
 * A window button sets currentMenu through SelectMenu, and once that submenu reports done, OnGUI
 * resets, disables and clears it so the window returns on the next GUI pass.
 */
using System;
using UnityEngine;

[System.Serializable]
public class IngameMenu : MissionBaseMenu {
	public IngameMenuConfigScript ingameMenuConfigScript;
	private IngameMenuConfig ingameMenuConfig;
	private MenuState selectedMenu;
	private HelpMenu helpMenu = null;
	private OptionsMenu optionsMenu = null;
	private MissionBaseMenu currentMenu = null;

	public override void Init() {
		base.Init();

		if (!ingameMenuConfigScript) {
			throw new Exception("Please assign a ingameMenuConfigScript!");
		};
		
		ingameMenuConfig = ingameMenuConfigScript.config;

		helpMenu = (HelpMenu)GetComponent(typeof(HelpMenu));
		optionsMenu = (OptionsMenu)GetComponent(typeof(OptionsMenu));
		if (!helpMenu) {
			throw new Exception("Please add a helpMenu!");
		};
		if (!optionsMenu) {
			throw new Exception("Please add a optionsMenu!");
		};
		// Both submenus must start disabled, because SelectMenu enables one only when it is opened
		// and OnGUI disables it again when it is done.
		if (helpMenu.enabled) {
			throw new Exception("helpMenu should be disabled!");
		};
		if (optionsMenu.enabled) {
			throw new Exception("optionsMenu should be disabled!");
		};
	}

	public MenuState GetSelectedMenu() {
		return selectedMenu;
	}

	private void SelectMenu(MenuState state) {
		// Only one submenu may be open at a time; opening another while one is active throws.
		if (currentMenu != null) {
			throw new Exception("Something is not right here ...");
		};
		// Only the Help and Options states are mapped to a submenu here.
		switch (state) {
			case MenuState.Help:
				currentMenu = helpMenu;
				break;
			case MenuState.Options:
				currentMenu = optionsMenu;
				break;
		};
		currentMenu.enabled = true;
		currentMenu.Init();
	}

	public void OnGUI() {
		Persistent.DoGUIScaling();
		// The cursor is drawn only on repaint events, since OnGUI also runs for input events.
		if (Event.current.type == EventType.Repaint) {
			Persistent.GetInstance().RenderMouseCursor();
		};
		if (currentMenu != null) {
			currentMenu.Draw();
			if (currentMenu.IsDone()) {
				currentMenu.Reset();
				currentMenu.enabled = false;
				currentMenu = null;
			};
		}
		else {
			SGUI.Window(MainMenu.WINDOW_ID_INGAME_MENU, ingameMenuConfig.ingameMenuRect, windowId => DrawWindow(), Language.Get("MENU_PAUSED"), ingameMenuConfig.windowStyle);
			// Raised on every pass so the pause window stays above other GUI windows.
			GUI.BringWindowToFront(MainMenu.WINDOW_ID_INGAME_MENU);
		};
	}

	public void DrawWindow() {
		FLSystem instance = null;
		// Buttons stack vertically: each one starts ingameMenuSpacer below the previous one's y,
		// with the same x, width and height.
		float rectX = ingameMenuConfig.ingameMenuButtonsRect.x;
		float rectY = ingameMenuConfig.ingameMenuButtonsRect.y;
		float rectW = ingameMenuConfig.ingameMenuButtonsRect.width;
		float rectH = ingameMenuConfig.ingameMenuButtonsRect.height;
		if (SGUI.Button(new Rect(rectX, rectY, rectW, rectH), Language.Get("MENU_RESUME_GAME"), GetButtonStyle())) {
			PlaySelectSound();
			instance = FLSystem.GetInstance();
			// If no FLSystem instance exists, the resume and exit buttons do nothing.
			if (instance) {
				instance.StopIngameMenu();
			};
		};
		rectY += ingameMenuConfig.ingameMenuSpacer;
		if (SGUI.Button(new Rect(rectX, rectY, rectW, rectH), Language.Get("MENU_HELP"), GetButtonStyle())) {
			SelectMenu(MenuState.Help);
		};
		rectY += ingameMenuConfig.ingameMenuSpacer;
		if (SGUI.Button(new Rect(rectX, rectY, rectW, rectH), Language.Get("MENU_OPTIONS"), GetButtonStyle())) {
			SelectMenu(MenuState.Options);
		};
		rectY += ingameMenuConfig.ingameMenuSpacer;
		if (SGUI.Button(new Rect(rectX, rectY, rectW, rectH), Language.Get("MENU_EXIT_GAME"), GetButtonStyle())) {
			instance = FLSystem.GetInstance();
			if (instance) {
				instance.SetEndSequenceMode(FLSystem.ESM_EXIT);
			};
		};
		rectY += ingameMenuConfig.ingameMenuSpacer;
		UpdateMouseOver();
	}
}

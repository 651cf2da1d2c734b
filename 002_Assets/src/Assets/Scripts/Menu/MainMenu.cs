/*
 * Main menu that either draws its own button list or hands drawing to one submenu. Init fetches
 * seven submenu components on the same object and requires each to exist and to start disabled.
 * Clicking a button makes that submenu current, enables it and calls its Init. Draw then forwards
 * each frame to it until it reports done, when it is reset, disabled and cleared. When the mission
 * menu finishes with a started game, the story menu is loaded with the selected mission's story
 * and opened next. The static IDs separate GUI windows drawn by the various menus and popups.
 */
using System;
using UnityEngine;

[Serializable]
public class MainMenu : MissionBaseMenu {
    public RenderTexture mainMenuCharacterTexture;
    public MainMenuConfigScript mainMenuConfigScript;

    MainMenuConfig mainMenuConfig;

    MissionSetupMenu missionMenu = null;
    CharacterMenu characterMenu = null;
    WeaponBuyMenu weaponsMenu = null; 
    HighscoreMenu highscoreMenu = null;
    HelpMenu helpMenu = null;
    OptionsMenu optionsMenu = null;
    StoryMenu storyMenu = null;

    /// <summary>
    /// Null while the main buttons are shown. At most one submenu is current at a time.
    /// </summary>
    MissionBaseMenu currentMenu = null;

    /// <summary>
    /// Window IDs passed to GUI.Window. Each popup and menu uses its own so their windows don't
    /// collide.
    /// </summary>
    public static int WINDOW_ID_ITEM_BUY_POPUP = 100;
    public static int WINDOW_ID_SCORE_MENU_ROUND_SCORE = 101;
    public static int WINDOW_ID_SCORE_MENU_ROUND_MONEY = 102;
    public static int WINDOW_ID_POPUP = 200;
    public static int WINDOW_ID_CREDITS_POPUP = 300;
    public static int WINDOW_ID_CREDITS_CONFIRM_POPUP = 301;
    public static int WINDOW_ID_INGAME_MENU = 600;
    public static int WINDOW_ID_HELP_MENU = 700;
    public static int WINDOW_ID_OPTIONS_MENU = 800;
    public static int WINDOW_ID_LANGUAGE_POPUP = 1000;
    public static int WINDOW_ID_MOUSE_CURSOR = 5000;

    public override void Init() {
        // The base menu initialises first, and the checks below then throw on the first missing or
        // misconfigured component.
        base.Init();

        if (!mainMenuCharacterTexture)
            throw new Exception("Please add a mainMenuCharacterTexture!");
        if (!mainMenuConfigScript)
            throw new Exception("Please assign a mainMenuConfigScript!");
        mainMenuConfig = mainMenuConfigScript.config;

        missionMenu = (MissionSetupMenu) GetComponent(typeof(MissionSetupMenu));
        characterMenu = (CharacterMenu) GetComponent(typeof(CharacterMenu));
        weaponsMenu = (WeaponBuyMenu) GetComponent(typeof(WeaponBuyMenu));
        highscoreMenu = (HighscoreMenu) GetComponent(typeof(HighscoreMenu));
        helpMenu = (HelpMenu) GetComponent(typeof(HelpMenu));
        optionsMenu = (OptionsMenu) GetComponent(typeof(OptionsMenu));
        storyMenu = (StoryMenu) GetComponent(typeof(StoryMenu));

        if (!missionMenu) throw new Exception("Please add a missionMenu!");
        if (!characterMenu) throw new Exception("Please add a characterMenu!");
        if (!weaponsMenu) throw new Exception("Please add a weaponsMenu!");
        if (!highscoreMenu) throw new Exception("Please add a highscoreMenu!");
        if (!helpMenu) throw new Exception("Please add a helpMenu!");
        if (!optionsMenu) throw new Exception("Please add a optionsMenu!");
        if (!storyMenu) throw new Exception("Please add a storyMenu!");

        // Submenus must start disabled, because SelectMenu enables only the one that is current
        // and Draw disables it again when done.
        if (missionMenu.enabled) throw new Exception("missionMenu should be disabled!");
        if (characterMenu.enabled) throw new Exception("characterMenu should be disabled!");
        if (weaponsMenu.enabled) throw new Exception("weaponsMenu should be disabled!");
        if (highscoreMenu.enabled) throw new Exception("highscoreMenu should be disabled!");
        if (helpMenu.enabled) throw new Exception("helpMenu should be disabled!");
        if (optionsMenu.enabled) throw new Exception("optionsMenu should be disabled!");
        if (storyMenu.enabled) throw new Exception("storyMenu should be disabled!");
    }

    void SelectMenu(MenuState state) {
        // Requires that no submenu is active. Draw clears currentMenu before it opens the story
        // menu, or this would throw.
        if (currentMenu != null)
            throw new Exception("Something is not right here ...");

        switch (state) {
            case MenuState.Mission: currentMenu = missionMenu; break;
            case MenuState.Character: currentMenu = characterMenu; break;
            case MenuState.Weapons: currentMenu = weaponsMenu; break;
            case MenuState.Highscore: currentMenu = highscoreMenu; break;
            case MenuState.Help: currentMenu = helpMenu; break;
            case MenuState.Options: currentMenu = optionsMenu; break;
            case MenuState.Story: currentMenu = storyMenu; break;
        }
        // Enabled before Init so the component is active when it sets itself up.
        currentMenu.enabled = true;
        currentMenu.Init();

        PlaySelectSound();
    }

    void DrawButtons() {
        // Buttons stack downward, with top advancing by mainMenuSpacer after each row: y 100 and
        // spacer 40 give rows at 100, 140 and 180.
        float top = mainMenuConfig.mainMenuButtonsRect.y;
        float left = mainMenuConfig.mainMenuButtonsRect.x;

        float width = mainMenuConfig.mainMenuButtonsRect.width;
        float height = mainMenuConfig.mainMenuButtonsRect.height;

        GUIStyle style = GetButtonStyle();

        if (SGUI.Button(new Rect(left, top, width, height), Language.Get("MENU_STARTMISSION"), style)) {
            SelectMenu(MenuState.Mission);
        }
        top += mainMenuConfig.mainMenuSpacer;

        if (SGUI.Button(new Rect(left, top, width, height), Language.Get("MENU_CHARACTER"), style)) {
            SelectMenu(MenuState.Character);
        }
        top += mainMenuConfig.mainMenuSpacer;

        // WEAPONS
        if (SGUI.Button(new Rect(left, top, width, height), Language.Get("MENU_EQUIPMENT"), style)) {
            SelectMenu(MenuState.Weapons);
        }
        top += mainMenuConfig.mainMenuSpacer;

        // HIGHSCORE
        if (Persistent.GetPlatform().EnableHighscores()) {
            if (SGUI.Button(new Rect(left, top, width, height), Language.Get("MENU_HIGHSCORES"), style)) {
                SelectMenu(MenuState.Highscore);
            }
            top += mainMenuConfig.mainMenuSpacer;
        }

        // HELP/OPTIONS
        Rect helpButtonRect = new Rect(left, top, width / 2 - mainMenuConfig.mainMenuHelpOptionsOffset, height);
        if (SGUI.Button(helpButtonRect, Language.Get("MENU_HELP"), style)) {
            SelectMenu(MenuState.Help);
        }
        Rect optionsButtonRect = new Rect(left + width / 2 + mainMenuConfig.mainMenuHelpOptionsOffset, top, width / 2 - mainMenuConfig.mainMenuHelpOptionsOffset, height);
        if (SGUI.Button(optionsButtonRect, Language.Get("MENU_OPTIONS"), style)) {
            SelectMenu(MenuState.Options);
        }
        top += mainMenuConfig.mainMenuSpacer;

        // QUIT
		// simple button for steam
        if (Persistent.GetPlatform().IsSteam() && GUI.Button(mainMenuConfig.quitButtonRect, new GUIContent(string.Empty, "quit_button"), mainMenuConfig.quitButtonStyle)) {
            Application.Quit();
        }

        UpdateMouseOver();
    }

    void DrawMainMenuCharacter() {
        GUI.DrawTexture(mainMenuConfig.characterRect, mainMenuCharacterTexture);
    }

    public override void Draw() {
        if (currentMenu != null) {
            currentMenu.Draw();

            if (currentMenu.IsDone()) {
                // The story menu is selected only after currentMenu is cleared below, because
                // SelectMenu throws while a menu is current.
                bool startMissionGame = false;
                if (currentMenu == missionMenu && missionMenu.HasStartedGame()) {
                    StartStory(); // should be before the selection of the next menu!
                    startMissionGame = true;
                }

                // Reset prepares the submenu for its next opening, and disabling it stops it from
                // running until selected again.
                currentMenu.Reset();
                currentMenu.enabled = false;
                currentMenu = null;

				if (startMissionGame) {
					SelectMenu(MenuState.Story);
					Sounds.PlayerPlay(MenuSounds.instance.startGame);
				}
            }
        } else {
            DrawBackground();
            DrawMainMenuCharacter();
            DrawButtons();
        }
    }

    void StartStory() {
        // Both arrays come from the mission selected in the mission menu and are handed unchanged
        // to the story menu.
        Texture[] textures = missionMenu.GetSelectedMissionDescriptor().menuStoryTextures;
        string[] paragraphs = missionMenu.GetSelectedMissionDescriptor().menuStoryDescriptions;

        storyMenu.SetValues(textures, paragraphs);
    }
}

/*
 * Popup MonoBehaviour for choosing the interface language from a horizontal texture picker. Start
 * copies the layout config. Draw builds the picker lazily on the first draw after Reset,
 * preselecting the saved preferred language. Each pick is applied to Language at once as a
 * preview. Back reverts to the saved preference, Save sends the previewed language's ISO name to
 * the network controller, and both set IsDone for the owner to poll.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LanguagePopup : MonoBehaviour {
    public LanguagePopupConfigScript languagePopupConfigScript;

    LanguagePopupConfig config;

    HorizontalTexturePicker langPicker;

    bool isDone = false;

    LanguageDescriptor currentLanguageDesc;
    /// <summary>
    /// While false, Draw calls Init, so after Reset the picker is rebuilt from the current
    /// preferred language.
    /// </summary>
    bool hasBeenInitialised = false;

    public bool IsDone() {
        return isDone;
    }

    public void Start() {
        if (!languagePopupConfigScript)
            throw new Exception("Please assign a languagePopupConfigScript!");

        config = languagePopupConfigScript.config;
    }

    public void Init() {
        // Stays 0, the first language, when no descriptor matches the preferred language, for
        // example when none is saved yet.
        int startIndex = 0;
        int curIndex = 0;

        ArrayList options = new ArrayList();
        foreach (LanguageDescriptor ld in Persistent.GetInstance().languageDescs.languageDescriptors) {
            TexturePickerOption option = new TexturePickerOption();
            option.@string = ld.language;
            option.texture = ld.menuTexture;
            options.Add(option);

            // If several descriptors share an ISO name, the last one wins.
            if (ld.isoLanguageName == UserData.GetInstance().preferredLanguage) {
                startIndex = curIndex;
            }
            curIndex++;
        }

        langPicker = new HorizontalTexturePicker((TexturePickerOption[])options.ToArray(typeof(TexturePickerOption)), startIndex,
            config.previousPickerButtonStyle,
            config.nextPickerButtonStyle,
            config.previousPickerButtonStyleDisabled,
            config.nextPickerButtonStyleDisabled);
        // The picker passes back the option's string, which is the descriptor's display name, so
        // ChangeLanguage looks descriptors up by language name.
        langPicker.SetPickedOptionCallback(
            delegate(string str) { 
                ChangeLanguage(str);
            });

        // Indexes the descriptor list directly, relying on picker options being built in the same
        // order.
        currentLanguageDesc = Persistent.GetInstance().languageDescs.languageDescriptors[langPicker.GetCurrentIndex()];
        hasBeenInitialised = true;
    }

    public void Reset() {
        isDone = false;
        hasBeenInitialised = false;
    }

    public void Draw() {
        if (!hasBeenInitialised) {
            Init();
        }
        SGUI.Window(MainMenu.WINDOW_ID_LANGUAGE_POPUP, config.windowRect, DrawWindow, string.Empty, config.windowStyle);
        // Called on every draw so the popup stays above other windows.
        GUI.BringWindowToFront(MainMenu.WINDOW_ID_LANGUAGE_POPUP);
    }

    void DrawWindow(int windowId) {
        langPicker.Draw(config.langPickerRect, config.previousPickerButtonRect, config.nextPickerButtonRect, config.langDesriptionRect, config.langDescriptionStyle);

        MissionBaseMenuConfig baseCfg = (MissionBaseMenuConfig) Persistent.GetInstance().GetComponent(typeof(MissionBaseMenuConfig));
        // Back is disabled until a preferred language has been saved, so the first choice must go
        // through Save. GUI.enabled is turned back on before the Save button.
        if (UserData.GetInstance().preferredLanguage == string.Empty) {
            GUI.enabled = false;
        }

        if (SGUI.Button(config.backButtonRect, Language.Get("MENU_MISSION_SETUP_BUTTON_BACK"), baseCfg.buttonStyle)) {
            // restore current language
            ChangeLanguage(Persistent.GetInstance().GetLanguageDescByIsoLanguageName(UserData.GetInstance().preferredLanguage).language);

            isDone = true;
        }

        if (UserData.GetInstance().preferredLanguage == string.Empty) {
            GUI.enabled = true;
        }

        if (SGUI.Button(config.saveButtonRect, Language.Get("MENU_LANGUAGE_POPUP_BUTTON_SAVE"), baseCfg.buttonStyle)) {
            // Sends the previewed descriptor's ISO name. The language is already applied locally
            // by the last pick.
            Persistent.GetNWC().ChangeLanguage(currentLanguageDesc.isoLanguageName);
            isDone = true;
        }
    }

    void ChangeLanguage(string languageName) {
        // Finds the descriptor by display name and applies its ISO name, keeping
        // currentLanguageDesc in step for Save.
        currentLanguageDesc = Persistent.GetInstance().GetLanguageDescByLanguageName(languageName);
        Language.ChangeLanguage(currentLanguageDesc.isoLanguageName);
    }
}

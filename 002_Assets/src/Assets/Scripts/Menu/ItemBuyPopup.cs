/*
 * Base popup for buying one menu item. The constructor copies the item's name and texture, reads
 * the shared popup config and registers the popup as a network listener, so each popup must later
 * be passed to Terminate. Draw draws any open credits popup first and then the buy window. The
 * window's callback draws the item through the virtual DrawPopup and then plays a mouse-over sound
 * when the tooltip changes. Derived classes override DrawPopup and ParseNetworkEvent, and the
 * owner polls IsDone to know when to close the popup.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemBuyPopup {
    /// <summary>
    /// Used as a localization key: DrawPopup shows Language.Get(name), not the raw string.
    /// </summary>
    protected string name;
    Texture2D texture;
    /// <summary>
    /// Set by the Back button. The owner polls it through IsDone.
    /// </summary>
    protected bool isDone = false;
    /// <summary>
    /// Nothing in this class sets it. It is only read through IsRequestingFromNetwork.
    /// </summary>
    protected bool isRequestingFromNetwork = false;
    /// <summary>
    /// Shown as the price only when the definition has no hollow points.
    /// </summary>
    protected int money = 0;
    protected ItemBuyPopupConfig config;

    /// <summary>
    /// Tooltip seen at the last repaint, so the mouse-over sound plays once per change and not on
    /// every frame the pointer rests on a control.
    /// </summary>
    string lastTooltip = string.Empty;

    BuyableMenuDescriptor buyableMenuDesc;
    BuyableDefinition buyableDef;
    BuyableUserData buyableUserData;
    /// <summary>
    /// Non-null while the credits popup is open. DrawCreditsPopup clears it once that popup reports
    /// done.
    /// </summary>
    protected CreditsPopup creditsPopup = null;

    public ItemBuyPopup(BuyableMenuDescriptor buyableMenuDesc, BuyableDefinition buyableDef, BuyableUserData buyableUserData) {
        this.buyableMenuDesc = buyableMenuDesc;
        name = buyableMenuDesc.name; 
        texture = buyableMenuDesc.menuTexture;
        this.buyableDef = buyableDef;
        this.buyableUserData = buyableUserData;

        config = Persistent.GetInstance().menuConfig.itemBuyPopupConfig;
            
        // Checked at construction because DrawPopup draws this texture whenever an uncollected
        // item has a hollow-points price.
        if (!config.hollowPointsTexture)
            throw new Exception("Please add a hollowPointsTexture!");

        // Paired with RemoveListener in Terminate. A popup that is dropped without Terminate stays
        // registered.
        Persistent.GetNWC().AddListener(this);
    }

    protected void PlayPopupSound(bool positive) {
        SoundDesc soundDesc = positive
            ? MenuSounds.instance.popupsPositive
            : MenuSounds.instance.popupsNegative;

        Sounds.PlayerPlay(soundDesc);
    }

    protected void PlaySelectSound() {
        Sounds.PlayerPlay(MenuSounds.instance.select);
    }

    protected void PlayBuySound() {
        Sounds.PlayerPlay(MenuSounds.instance.itemBuy);
    }

    public void PlayMouseOverSound() {
        // Skips the sound while another one is playing, so a quick sweep over several controls
        // doesn't stack sounds.
        if (!Sounds.PlayerIsPlaying()) {
            Sounds.PlayerPlay(MenuSounds.instance.mouseOver);
        }
    }

    public void Draw() {
        // Greys out and blocks this popup while queued popups exist. GUI.enabled is not restored
        // here.
        if (PopupQueue.GetInstance().HasPopups()) {
            GUI.enabled = false;
        }

        // When a credits popup is open it sets GUI.enabled false, so the buy window drawn after it
        // is inactive beneath it.
        DrawCreditsPopup();

        GUI.Window(MainMenu.WINDOW_ID_ITEM_BUY_POPUP, config.windowRect, DrawWindow, string.Empty, config.windowStyle);
    }

    public void DrawWindow(int windowId) {
        DrawPopup();
        UpdateMouseOver();
    }

    public virtual void DrawPopup() {
        // should be overridden in inherited class
        SGUI.Label(config.nameRect, Language.Get(name), config.nameStyle);

        // Centres the texture in the window and then shifts it by textureLeft: window width 400,
        // texture 200 and left 10 give x = (400 - 200) / 2 + 10 = 110.
        Rect textureDestRect = new Rect((config.windowRect.width - config.textureSize.x) / 2 + config.textureLeft, config.textureTop, config.textureSize.x, config.textureSize.y);
        GUI.DrawTexture(textureDestRect, texture);

        // The price is hidden once the item is collected. Null user data counts as not owned.
        if (buyableUserData == null || !buyableUserData.collected) {
            // A hollow-points price takes precedence, and money is shown only when hollow_points
            // is zero or less.
            if (buyableDef.hollow_points > 0) {
                GUI.DrawTexture(config.hollowPointsRect, config.hollowPointsTexture);
                SGUI.Label(config.hollowPointsTextRect, Utils.NumberToString(buyableDef.hollow_points), config.hollowPointsStyle);
            } else {
                SGUI.Label(config.moneyRect, Utils.MoneyToString(money), config.moneyStyle);
            }
        }
    }

    public void DrawCreditsPopup() {
        if (creditsPopup != null) {
            creditsPopup.Draw();
            GUI.enabled = false;

            // Drawn one last time on the frame it finishes, then released.
            if (creditsPopup.IsDone()) {
                creditsPopup = null;
            }
        }
    }

    public void DrawItemNotAvailableButtons() {
        // On Steam the Back button alone is shifted by a configured offset, because the Get More
        // button below is not drawn there.
        int backButtonXOffset = 0;
        if (Persistent.GetPlatform().IsSteam()) {
            backButtonXOffset = config.firstButtonRectSteamOffsetXWhenUnavailable;
        }
        Rect backButtonRect = config.firstButtonRect;
        backButtonRect.x += backButtonXOffset;

        if (SGUI.Button(backButtonRect, Language.Get("MENU_WEAPON_POPUP_BUTTON_BACK"), config.buttonStyle)) {
            isDone = true;
            PlaySelectSound();
        }

        if (!Persistent.GetPlatform().IsSteam()) {
            if (SGUI.Button(config.secondButtonRect, Language.Get("MENU_WEAPON_POPUP_BUTTON_GET_MORE"), config.buttonStyle)) {
                creditsPopup = new CreditsPopup();
                // Init runs before the next Draw, which draws the credits popup through
                // DrawCreditsPopup.
                creditsPopup.Init();
                PlaySelectSound();
            }
        }
    }

    public void UpdateMouseOver() {
        // Compared only on Repaint events, so each tooltip change is handled once even though
        // OnGUI runs for several event types per frame.
        if (Event.current.type == EventType.Repaint && GUI.tooltip != lastTooltip) {
            // Empty tooltips and the empty-cell marker play no sound, but lastTooltip is still
            // updated so leaving a control is detected.
            if (GUI.tooltip != string.Empty && GUI.tooltip != HorizontalRow.EMPTY_CELL_NAME) {
                PlayMouseOverSound();
            }

            lastTooltip = GUI.tooltip;
        }
    }

    public void Terminate() {
        // The listener is removed only while the Persistent instance still exists, because the
        // instance is tested by Unity object truthiness.
        if (Persistent.GetInstance()) {
            Persistent.GetNWC().RemoveListener(this);
        }
    }

    /// <summary>
    /// The base version throws, so every derived popup that receives network events must override
    /// it.
    /// </summary>
    public virtual void ParseNetworkEvent(string data) {
        throw new Exception("Should be overriden in inherited class!");
    }
    
    public bool IsRequestingFromNetwork() {
        return isRequestingFromNetwork;
    }

    public bool IsDone() {
        return isDone;
    }

    public CreditsPopup GetCreditsPopup() {
        return creditsPopup;
    }

    public void SetCreditsPopup(CreditsPopup creditsPopup) {
        this.creditsPopup = creditsPopup;
    }
}

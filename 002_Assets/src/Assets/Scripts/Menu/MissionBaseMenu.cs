/*
 * Base class for mission-base menu screens drawn with Unity's immediate-mode GUI. Init fetches the
 * config from the persistent object and registers for network events; Reset drops the cached XP
 * bar and undoes that registration. Subclasses override Draw, which otherwise throws, and call the
 * drawing helpers for background, title, XP bar, tooltip, blood money and a credits popup on each
 * GUI pass. Every helper reads baseConfig, so Init must run before any of them. Network strings of
 * the form bloodMoney;N set a change amount that DrawBloodMoney shows as a green or red label that
 * fades out.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionBaseMenu : MonoBehaviour {
    MissionBaseMenuConfig baseConfig;

    // Level bar
    PercentageBar xpBar;

    /// <summary>
    /// Static, so hover-change detection is shared across every menu instance and survives
    /// switching menus.
    /// </summary>
    static private string lastTooltip = string.Empty;

    protected string title = string.Empty;
    protected string tooltip = string.Empty;

    /// <summary>
    /// Each entry places one stripe: x is shifted left by half a GUI width and y is the top edge;
    /// null draws no stripes.
    /// </summary>
    protected Vector2[] backgroundStripePositions;
    protected bool isDone = false;
    
    public virtual void Init() {
        // The checks below fail at Init, so a missing texture surfaces here rather than during a
        // draw call.
        baseConfig = (MissionBaseMenuConfig) Persistent.GetInstance().GetComponent(typeof(MissionBaseMenuConfig));
        if (!baseConfig)
            throw new Exception("Please add a missionBaseMenuConfig!");

        if (!baseConfig.background)
            throw new Exception("Please add a background!");
        if (!baseConfig.backgroundStripe) 
            throw new Exception("Please add a backgroundStripe!");
        if (!baseConfig.levelBarTexture)
            throw new Exception("Please add a levelBarTexture!");
        if (!baseConfig.levelBarContentsTexture)
            throw new Exception("Please add a levelBarContentsTexture!");
        if (!baseConfig.levelMenuTexture)
            throw new Exception("Please add a levelMenuTexture!");

        // Routes network events to ParseNetworkEvent; Reset removes this registration.
        Persistent.GetNWC().AddListener(this);

        // Clears any pending change so no stale delta label appears after re-entering the menu.
        bloodMoneyDiff = 0;
        bloodMoneyFadeTime = 1.0f;
    }

    public virtual void Reset() {
        isDone = false;
        
        // Forces DrawXPAndLevel to rebuild the bar from current user data on its next call.
        ResetXPBar();
        
        Persistent.GetNWC().RemoveListener(this);
    }

    public GUIStyle GetButtonStyle() {
        return baseConfig.buttonStyle;
    }

    public bool IsDone() {
        return isDone;
    }

    public void ResetXPBar() {
        xpBar = null;
    }

    ////////////////////////////////////////////////
    //  BEGIN blood money
    ////////////////////////////////////////////////
    int bloodMoneyDiff = 0;
    /// <summary>
    /// Counts down from 1 in DrawBloodMoney and serves as both the delta label's alpha and its
    /// slide offset.
    /// </summary>
    float bloodMoneyFadeTime = 1.0f;
    ////////////////////////////////////////////////
    //  END blood money
    ////////////////////////////////////////////////

    public virtual void ParseNetworkEvent(string data) {
        // Splits on ';'. Only a message with exactly two parts and the bloodMoney tag is handled;
        // others are ignored. Example: "bloodMoney;-50" sets the diff from "-50" and restarts the
        // fade.
        string[] parts = data.Split(";"[0]);
        if (parts.Length == 2 && parts[0] == "bloodMoney") {
            bloodMoneyDiff = Utils.ParseInt(parts[1]);
            bloodMoneyFadeTime = 1.0f;
        }
    }

    protected void DrawBackground() {
        Matrix4x4 saveMatrix = GUI.matrix;

        // Scales the background by the longer screen axis and then centres it. Example: on
        // 1920x1080 with a 1024x768 texture, the scale is 1.875, the scaled height is 1440 and
        // yoffset is -180, so the overflow is cropped evenly top and bottom.
        float scale = 1.0f;
        if (Screen.width > Screen.height) {
            // wide screen: scale to width
            scale = Screen.width * 1.0f / baseConfig.background.width;
        } else {
            // tall screen: scale to height
            scale = Screen.height * 1.0f / baseConfig.background.height;
        }

        int xoffset = (int)((Screen.width - baseConfig.background.width * scale) / 2);
        int yoffset = (int)((Screen.height - baseConfig.background.height * scale) / 2);

        // With translation and uniform scale in the matrix, the texture is drawn at its native
        // size in local coordinates. The saved matrix is restored before the stripes and box, so
        // those use normal GUI space.
        GUI.matrix = Matrix4x4.TRS(
            new Vector3(xoffset, yoffset, 0),
            Quaternion.identity,
            new Vector3(scale, scale, 1));

        GUI.DrawTexture(new Rect(0, 0, baseConfig.background.width, baseConfig.background.height), baseConfig.background);

        GUI.matrix = saveMatrix;

        // draw stripes, if any
        if (backgroundStripePositions != null) {
            foreach (Vector2 v in backgroundStripePositions) {
                // Stripes are twice the GUI width and start half a width left of x, so they
                // overrun both sides.
                GUI.DrawTexture(new Rect(v.x - Persistent.guiWidth / 2, v.y, Persistent.guiWidth * 2, baseConfig.backgroundStripe.height), baseConfig.backgroundStripe);
            }
        }

        SGUI.Box(new Rect(0, 0, Persistent.guiWidth, Persistent.guiHeight), string.Empty, baseConfig.boxStyle);
    }

    protected void DrawTitle() {
        SGUI.Label(baseConfig.titleRect, title, baseConfig.titleStyle);
    }

    protected void DrawXPAndLevel() {
        // The bar is built lazily and cached until ResetXPBar. Example: if LevelToXP gives 1000
        // for the previous level and 1500 for the current, with 1200 XP the bar gets 500 and 200
        // as its range and value.
        if (xpBar == null) {
            int currentLevel = UserData.GetInstance().level;
            int previousLevel = currentLevel - 1;
            int XP = UserData.GetInstance().experience_points;
            int prevLevelXP = (int) LevelXPCalc.LevelToXP((ulong)previousLevel);
            int lvlUpXP = (int) LevelXPCalc.LevelToXP((ulong)currentLevel);
            xpBar = new PercentageBar(0.0f, lvlUpXP - prevLevelXP, XP - prevLevelXP, baseConfig.levelBarTexture, baseConfig.levelBarContentsTexture);
        }
        SGUI.Label(baseConfig.levelBarTitleLabelRect, Language.Get("MENU_MISSION_BASE_YOUR_RANK"), baseConfig.levelTitleLabelStyle);

        SGUI.Label(baseConfig.levelBarTitleRect, Language.Get(UserData.GetInstance().rank), baseConfig.levelTitleLabelStyle);

        SGUI.Label(baseConfig.xpLabelRect, Language.Get("MENU_MISSION_BASE_XP"), baseConfig.levelLabelStyle);
        xpBar.Draw(baseConfig.levelBarRect, baseConfig.levelBarBorder);

        GUI.DrawTexture(baseConfig.levelMenuRect, baseConfig.levelMenuTexture);
        SGUI.Label(baseConfig.levelMenuTextRect, Utils.NumberToString(UserData.GetInstance().GetLevel()), baseConfig.levelLabelStyle);
    }

    protected void DrawTooltip() {
        SGUI.Label(baseConfig.tooltipRect, tooltip, baseConfig.tooltipLabelStyle);
    }

    CreditsPopup creditsPopup = null;
    protected void DrawBloodMoney() {
        float bloodMoneySteamOffsetY = 0;

        // On Steam the get-more button and the hollow-points label are skipped, and the blood
        // money label moves by the configured offset instead.
        if (!Persistent.GetPlatform().IsSteam()) {
            // draw btn
            if (GUI.Button(baseConfig.getMoreButtonRect, new GUIContent(string.Empty, "getmorebase"), baseConfig.getMoreButtonStyle)) {
                // Once a popup exists, DrawCreditsPopup draws it and disables later controls until
                // the popup reports done.
                creditsPopup = new CreditsPopup();
                creditsPopup.Init();
                PlaySelectSound();
            }

            // draw lbl
            SGUI.Label(baseConfig.getMoreLabelRect, Language.Get("MENU_MISSION_BASE_GET_MORE"), baseConfig.levelLabelStyle);
            SGUI.Label(baseConfig.hollowPointsPointsRect, Utils.NumberToString(UserData.GetInstance().hollow_points), baseConfig.levelLabelStyle);
        } else {
            bloodMoneySteamOffsetY = baseConfig.bloodMoneySteamOffsetY;
        }
        
        // draw blood money
        Rect bloodMoneyRect = baseConfig.bloodMoneyRect;
        bloodMoneyRect.y += bloodMoneySteamOffsetY;
        SGUI.Label(bloodMoneyRect, Utils.MoneyToString(UserData.GetInstance().GetBloodMoney()), baseConfig.bloodMoneyStyle);

        ////////////////////////////////////////////////
        //  BEGIN blood money
        ////////////////////////////////////////////////
        if (bloodMoneyDiff != 0 && bloodMoneyFadeTime > 0) {
            Rect diffRect = baseConfig.bloodMoneyRect;
            // Slides the delta label up as it fades: a fade of 1 gives 0 px, 0.5 gives 10 px up,
            // and near 0 gives about 20 px up.
            diffRect.y -= (20 - bloodMoneyFadeTime * 20);
            Color prevColor = baseConfig.bloodMoneyStyle.normal.textColor;
            // The shared style's text colour is swapped temporarily and restored below, because
            // the main blood money label uses the same style.
            baseConfig.bloodMoneyStyle.normal.textColor = (bloodMoneyDiff > 0 ? Color.green : Color.red);

            float saveAlpha = GUI.color.a;
            // Alpha equals the remaining fade time; the previous alpha is put back right after the
            // label.
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, bloodMoneyFadeTime);
            SGUI.Label(diffRect, Utils.MoneyToString(bloodMoneyDiff), baseConfig.bloodMoneyStyle);
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, saveAlpha);

            baseConfig.bloodMoneyStyle.normal.textColor = prevColor;

            // Counts down by frame time on each call; once it reaches zero the label stops drawing
            // until a new network event resets it.
            bloodMoneyFadeTime -= Time.deltaTime;
        }
        ////////////////////////////////////////////////
        //  END blood money
        ////////////////////////////////////////////////
    }

    protected void DrawCreditsPopup() {
        if (creditsPopup != null) {
            creditsPopup.Draw();
            // Controls drawn after this in the same pass are disabled while the popup is open; the
            // flag is not restored here.
            GUI.enabled = false;

            if (creditsPopup.IsDone()) {
                // Dropping the reference closes the popup, although the disabled state still
                // applies for the rest of this pass.
                creditsPopup = null;
            }
        }
    }

    public virtual void Draw() {
        // Subclasses must override this; calling the base version throws.
        throw new Exception("Please override me!");
    }

    protected void UpdateMouseOver() {
        if (GUI.enabled) {
            if (Event.current.type == EventType.Repaint) {
                // The comparison runs only on repaint while the GUI is enabled. The condition
                // reduces to a non-empty tooltip that differs from the last one, and empty table
                // cells are excluded from the sound.
                if ((GUI.tooltip != string.Empty && lastTooltip == string.Empty) ||
                    (GUI.tooltip != string.Empty && lastTooltip != string.Empty && GUI.tooltip != lastTooltip)) {
                    if (GUI.tooltip != HorizontalRow.EMPTY_CELL_NAME) {
                        PlayMouseOverSound();
                    }
                }
                // Stored even when empty, so leaving a control and returning to it plays the sound
                // again.
                lastTooltip = GUI.tooltip;
            }
        }
    }

    protected void PlaySelectSound() {
        Sounds.PlayerPlay(MenuSounds.instance.select);
    }

    protected void PlayMouseOverSound() {
        // Suppresses the hover sound while the select sound is still playing.
        if (!Sounds.PlayerIsPlaying(MenuSounds.instance.select)) {
            Sounds.PlayerPlay(MenuSounds.instance.mouseOver);
        }
    }
    public virtual void Main() {}
}

/*
 * Holds the layout and GUI styles of an options menu window, with defaults given as Unity Rects of
 * (x, y, width, height).
 */
using UnityEngine;

[System.Serializable]
[Editor]
public class OptionsMenuConfig
{
    public Rect optionsMenuRect = new Rect(120, -10, 420, 420);
    
    public GUIStyle windowStyle;
    public GUIStyle sliderStyle;
    public GUIStyle sliderThumbStyle;
    public GUIStyle toggleStyle;
    public GUIStyle optionsLabelStyle;
    
    public Rect optionsLabelRect = new Rect(0, 64, 420, 21);
    /// <summary>
    /// With the 420-wide window, x 85 and width 250 centre the slider: 85 + 250 + 85 = 420.
    /// </summary>
    public Rect optionsSliderRect = new Rect(85, 88, 250, 18);
    public int optionsMenuSpacer = 52;
    public int optionsMenuSliderSpacer = 52;
    public Rect optionsToggleRect = new Rect(60, 6, 290, 32);
    /// <summary>
    /// Also centred in 420 units: 125 + 170 + 125 = 420.
    /// </summary>
    public Rect optionsChangeLanguageButtonRect = new Rect(125, 0, 170, 25);
    public Rect optionsDefaultButtonRect = new Rect(-70, 41, 200, 25);
    
    public Rect optionsBackButtonRect = new Rect(261, 41, 100, 25);

    public int buttonsOffsetSteam = 40;
}

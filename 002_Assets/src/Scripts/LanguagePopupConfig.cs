/*
 * Serializable data with default styles and rectangles for a language popup. It has a language
 * picker with previous and next buttons, each in enabled and disabled styles, plus a language
 * description and back and save buttons.
 */
using UnityEngine;

[System.Serializable]
[Editor]
public class LanguagePopupConfig
{
    public GUIStyle windowStyle;
    public Rect windowRect = new Rect(175, 100, 290, 180);

    public GUIStyle previousPickerButtonStyle;
    public GUIStyle nextPickerButtonStyle;
    
    public GUIStyle previousPickerButtonStyleDisabled;
    public GUIStyle nextPickerButtonStyleDisabled;
    
    public Rect langPickerRect = new Rect(110, 25, 64, 64);
    
    /// <summary>
    /// The previous button spans x -15 to 1 and the next one 65 to 81, either side of the 64-pixel
    /// width of langPickerRect.
    /// </summary>
    public Rect previousPickerButtonRect = new Rect(-15, 15, 16, 32);
    public Rect nextPickerButtonRect = new Rect(65, 15, 16, 32);
    
    public Rect langDesriptionRect = new Rect(-18, 60, 100, 20);
    
    public GUIStyle langDescriptionStyle;
    
    /// <summary>
    /// Back and save share the same default rectangle.
    /// </summary>
    public Rect backButtonRect = new Rect(103, 120, 80, 30);
    public Rect saveButtonRect = new Rect(103, 120, 80, 30);
}

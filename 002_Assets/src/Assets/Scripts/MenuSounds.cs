/*
 * Holds the sound settings for menu events and exposes them through a static reference set on
 * construction.
 */
using UnityEngine;

[System.Serializable]
[EditorAttribute]
public class MenuSounds : MonoBehaviour
{
    public static MenuSounds instance;

    public SoundDesc zaldatiaIntro;
    public SoundDesc mouseOver;
    public SoundDesc startGame;
    public SoundDesc select;
    public SoundDesc popupsPositive;
    public SoundDesc popupsNegative;
    public SoundDesc itemBuy;
    public SoundDesc extraReload;
    
    /// <summary>
    /// Each constructed instance overwrites the static reference, so it points to the most recent
    /// one.
    /// </summary>
    public MenuSounds() {instance = this;}
    
    public void Main(){}

}

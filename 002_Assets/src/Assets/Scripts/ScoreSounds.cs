/*
 * Holds the sound settings for score events and exposes them through a static reference set on
 * construction.
 */
using UnityEngine;

[System.Serializable]
[EditorAttribute]
public class ScoreSounds : MonoBehaviour
{
    public static ScoreSounds instance;

    public SoundDesc scoreFinal;
    public SoundDesc scoreKillchain;
    public SoundDesc scoreChicken;
    public SoundDesc scoreCivilians;
    public SoundDesc cashRegister;
    public SoundDesc scoreCounter;

    /// <summary>
    /// Each new instance replaces the static reference.
    /// </summary>
    public ScoreSounds() {instance = this;}
    
    public void Main(){}

}

/*
 * Pairs an audio clip with its volume and rolloff setting.
 */
using UnityEngine;

[System.Serializable]
[EditorAttribute]
public class SoundDesc
{
    public AudioClip clip;
    
    public float volume = 1.0f;
    public float rollofFactor = 0.1f;
    
    public void Main(){}
}

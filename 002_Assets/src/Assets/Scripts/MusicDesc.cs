/*
 * Describes a named music track as clips plus a playback order.
 */
using UnityEngine;

[System.Serializable]
[EditorAttribute]
public class MusicDesc
{
    public string name;
    public AudioClip[] clips;
    public int[] indices;
    
}

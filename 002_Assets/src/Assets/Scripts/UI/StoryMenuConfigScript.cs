/*
 * Exposes one StoryMenuConfig through a public field Unity serializes on a GameObject.
 */
using UnityEngine;

[System.Serializable]
public class StoryMenuConfigScript : MonoBehaviour
{
    public StoryMenuConfig config;

    public void Main()
    {
    }
}

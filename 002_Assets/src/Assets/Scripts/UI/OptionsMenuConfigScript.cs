/*
 * Exposes one OptionsMenuConfig through a public field Unity serializes on a GameObject.
 */
using UnityEngine;

[System.Serializable]
public class OptionsMenuConfigScript : MonoBehaviour
{
    public OptionsMenuConfig config;

    public void Main()
    {
    }
}

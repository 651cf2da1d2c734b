/*
 * Exposes one WeaponBuyConfig through a public field Unity serializes on a GameObject.
 */
using UnityEngine;

[System.Serializable]
public class WeaponMenuConfigScript : MonoBehaviour
{
    public WeaponBuyConfig config;

    public void Main()
    {
    }
}

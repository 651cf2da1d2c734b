/*
 * MonoBehaviour that carries a WeaponBuyPopupConfig as a public field; Main has an empty body.
 */
using UnityEngine;

[System.Serializable]
public class WeaponBuyPopupConfigScript : MonoBehaviour
{
    public WeaponBuyPopupConfig config;

    public void Main()
    {
    }
}

/*
 * MonoBehaviour that carries an OutfitBuyPopupConfig as a public field; Main has an empty body.
 */
using UnityEngine;

[System.Serializable]
public class OutfitBuyPopupConfigScript : MonoBehaviour
{
    public OutfitBuyPopupConfig config;

    public void Main()
    {
    }
}

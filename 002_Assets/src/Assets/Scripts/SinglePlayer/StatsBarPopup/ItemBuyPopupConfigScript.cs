/*
 * MonoBehaviour that carries an ItemBuyPopupConfig as a public field; Main has an empty body.
 */
using UnityEngine;

[System.Serializable]
public class ItemBuyPopupConfigScript : MonoBehaviour
{
    public ItemBuyPopupConfig config;

    public void Main()
    {
    }
}

/*
 * MonoBehaviour that carries a LanguagePopupConfig as a public field; Main has an empty body.
 */
using UnityEngine;

[System.Serializable]
public class LanguagePopupConfigScript : MonoBehaviour
{
    public LanguagePopupConfig config;

    public void Main()
    {
    }
}

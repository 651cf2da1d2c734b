/*
 * MonoBehaviour that carries a CreditsPopupConfig as a public field; Main has an empty body.
 */
using UnityEngine;

[System.Serializable]
public class CreditsPopupConfigScript : MonoBehaviour
{
    public CreditsPopupConfig config;

    public void Main()
    {
    }
}

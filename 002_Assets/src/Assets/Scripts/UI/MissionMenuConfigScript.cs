/*
 * MonoBehaviour that carries a MissionSetupConfig as a public field; Main has an empty body.
 */
using UnityEngine;

[System.Serializable]
public class MissionMenuConfigScript : MonoBehaviour
{
    public MissionSetupConfig config;

    public void Main()
    {
    }
}

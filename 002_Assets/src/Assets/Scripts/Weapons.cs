/*
 * A MonoBehaviour whose only member is an empty public Main method.
 */
using UnityEngine;

[System.Serializable]
public class Weapons : MonoBehaviour
{
    public void Main()
    {
    }
}

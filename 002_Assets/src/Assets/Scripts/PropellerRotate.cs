/*
 * Sets the local rotation each frame from total game time, speed in degrees and offset, so errors
 * don't accumulate.
 */
using UnityEngine;

[System.Serializable]
public class PropellerRotate : MonoBehaviour
{
    public Vector3 rotationAxis = Vector3.up;
    public float angleOffset = 0.0f;
    public float angleRotationSpeed = 0.0f;

    public void LateUpdate()
    {
      transform.localRotation = Quaternion.AngleAxis (angleRotationSpeed * Time.time + angleOffset, rotationAxis);
    }
  
    public void Main (){}
}

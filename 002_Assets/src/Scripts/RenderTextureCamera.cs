/*
 * Blits the camera image to the destination once per request, or every frame while
 * continuousUpdating is set.
 */
using UnityEngine;

[System.Serializable]
public class RenderTextureCamera : MonoBehaviour {

	public bool needsUpdate = true;
	public bool continuousUpdating = false;
	
	public void OnRenderImage(RenderTexture source, RenderTexture dest) {
		if (needsUpdate || continuousUpdating) {
			ImageEffects.Blit(source, dest);
			needsUpdate = false;
		}
	}
}

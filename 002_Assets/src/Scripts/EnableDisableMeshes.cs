using System;
using UnityEngine;

[Serializable]
public class EnableDisableMeshes : MonoBehaviour
{
	/// <summary>
	/// With particleEffect set, this needs at least one element: the effect spawns at the first
	/// entry's position and rotation.
	/// </summary>
	public GameObject[] meshesToEnable;
	/// <summary>
	/// Disabling runs last, so an object in both lists ends up disabled.
	/// </summary>
	public GameObject[] meshesToDisable;
	public GameObject particleEffect;	// when the meshes are swapped, we show a little teleport effect
											// the pivot should be placed at the base of the object.
	
	public void ExecuteSwap ()
	{	
		// enable all the meshes in the list
		foreach (var mesh in meshesToEnable)
			Utils.SetActiveChecked (mesh.transform, true);
		// disable al the meshes in the list
		foreach (var mesh in meshesToDisable)
			Utils.SetActiveChecked (mesh.transform, false);
	
		// instantiate the portalFx at the location of the first gameobject in the enabled list
		if (particleEffect)
			UnityEngine.Object.Instantiate (particleEffect, meshesToEnable[0].transform.position, meshesToEnable[0].transform.rotation);
	}
}

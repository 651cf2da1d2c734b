/*
 * Update clears /DebugText, and the later LateUpdate appends this bone's local x, logging any
 * value outside -10 to -1.
 */
using System;
using UnityEngine;

[Serializable]
public class ShowBoneXTransform : MonoBehaviour
{
	public void Update()
	{
		GameObject.Find("/DebugText").guiText.text = string.Empty;
	}

	public void LateUpdate()
	{
		var name = transform.parent.parent.name;
		float tX = transform.localPosition.x;
		GameObject.Find("/DebugText").guiText.text += "\n" + name + ": " + tX;

		if (tX < -10 || tX > -1)
			Debug.Log("out of bound: " + name + " -> " + tX);	
	}
}

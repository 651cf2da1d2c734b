/*
 * Scrolls the main texture on U, V or both. For example, speed 0.5 at 3 s gives an offset of 1.5 %
 * 1 = 0.5. With neither flag set, nothing moves.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureuvAnim : MonoBehaviour
{
	public float scrollSpeed = 0.5f;
	public bool u = false;
	public bool v = false;

	public void Update()
	{
		var offset = Time.time * scrollSpeed % 1;

		if (u && v)
			renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, offset));
		else if (u)
			renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
		else if (v)
			renderer.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
	}
}

/*
 * Fades a spawned object and its children out. After startFade seconds each mesh renderer gets a
 * transparent material once. Alpha then falls linearly to zero, and the object is destroyed after
 * endFade seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class FadeOutPrefab : MonoBehaviour
{
	public float startFade = 3.0f;
	public float endFade = 4.0f;

	private float startTime = 0.0f;
	private MeshRenderer[] renderers;
	private bool isMaterialReplaced = false;

	public void Start()
	{
		startTime = Time.time;
		renderers = (MeshRenderer[])new UnityScript.Lang.Array(gameObject.GetComponentsInChildren(typeof(MeshRenderer))).ToBuiltin(typeof(MeshRenderer));
	}

	public void ReplaceMaterial()
	{
		foreach (var r in renderers)
		{
			var tex = r.material.mainTexture;
			var col = r.material.color;
			var mat = new Material(Shader.Find("Transparent/Diffuse"));
			
			mat.mainTexture = tex;
			mat.color = col;
			col.a = 1.0f;
			mat.color = col;

			r.material = mat;
		}
	}

	public void Update()
	{
		var elapsed = Time.time - startTime;
		
		if (elapsed > startFade)
		{
			if (!isMaterialReplaced)
			{
				ReplaceMaterial();
				isMaterialReplaced = true;
			}
		
			if (elapsed > endFade)
			{
				Destroy(gameObject);
			}
			else
			{
				// With the defaults 3 and 4, at 3.5 s alpha is 1 - 0.5/1 = 0.5. Equal fade times
				// never reach here, because the destroy branch runs first.
				var alpha = 1.0f - ((elapsed - startFade) / (endFade - startFade));

				foreach (var r in renderers)
				{
					var col = r.material.color;
					col.a = alpha;
					r.material.color = col;
				}
			}
		}
	}
}

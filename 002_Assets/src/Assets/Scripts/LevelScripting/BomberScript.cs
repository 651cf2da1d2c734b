/*
 * Flies an animated bomber whose clip calls DropBomb three times near its end and Vanish at its
 * very end. Each drop raycasts straight down and, only on a hit, spawns an explosion there and
 * applies splash damage.
 */
using System;
using UnityEngine;

[Serializable]
public class BomberScript : MonoBehaviour
{
	public float bombRadius = 20.0f;
	public int bombDamage = 1000;
	private int killCount = 0;

	public void Start()
	{
		if (animation.clip.events.Length > 0)
			return;  // the clip is shared: the first bomber has added its events

		AnimationEvent animEvent = null;
		// 107 / 30 is about 3.567 s, so bombs fall at about 3.467, 3.517 and 3.567 s.
		var lastFrameTime = (107/30f); // bomber.maya -> 107 frames / 30 fps

		foreach (var time in new[]{lastFrameTime-0.1f, lastFrameTime-0.05f, lastFrameTime})
		{
			animEvent = new AnimationEvent();
			animEvent.time = time;
			animEvent.functionName = "DropBomb";
			animation.clip.AddEvent(animEvent);
		}
		animEvent = new AnimationEvent();
		animEvent.time = animation.clip.length;
		animEvent.functionName = "Vanish";
		animation.clip.AddEvent(animEvent);
	}

	public int GetKillCount()
	{
		return this.killCount;
	}

	public void DropBomb()
	{
		var hit = new RaycastHit();
		if (Physics.Raycast(transform.position, new Vector3(0,-1,0), out hit))
		{
			FLSystem.GetInstance().SpawnAirraidExplosion(hit.point, Quaternion.identity);
			// Adds rather than assigns, so the total spans all drops.
			killCount += FLSystem.ApplySplashDamage(hit.point, bombRadius, bombDamage, 5, FLSystem.DMG_SPLASH_RADIO);
			Persistent.GetPlatform().EvaluateBomberScript(this);
		}
	}

	public void Vanish()
	{
		Destroy(gameObject);
	}
}

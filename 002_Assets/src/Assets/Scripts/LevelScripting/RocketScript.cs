/*
 * A rocket that explodes on its first collision. It spawns an RPG explosion, deals splash damage
 * with the RPG's player and enemy values for the current difficulty, stores the kill count and
 * passes itself to the platform.
 */
using System;
using UnityEngine;

[Serializable]
public class RocketScript : MonoBehaviour
{
	public float explosionRadius = 10.0f;
	private int killCount = 0;

	public int GetKillCount()
	{
		return killCount;
	}
	
	public void OnCollisionEnter()
	{
		var smokeTrail = transform.Find("SmokeTrail");

		if (smokeTrail)
		{
			var emitter = smokeTrail.gameObject.particleEmitter;

			if (emitter)
				emitter.emit = false;
		
			// Unparenting keeps the trail alive after the rocket is destroyed, so it lingers 3
			// seconds with emission stopped.
			smokeTrail.parent = null;
			Destroy(smokeTrail.gameObject, 3);
		}
		
		Destroy(gameObject);
		FLSystem.GetInstance().SpawnRPGExplosion(transform.position, transform.rotation);
		var weaponPlayerSplashDamage = GameplaySettings.GetWeaponDef("RPG", GameplaySettings.WD_PLAYER).GetSplashDamage()[(int)Persistent.difficulty];
		var weaponEnemySplashDamage =  GameplaySettings.GetWeaponDef("RPG", GameplaySettings.WD_ENEMY).GetSplashDamage()[(int)Persistent.difficulty];
		killCount = FLSystem.ApplySplashDamage(transform.position, explosionRadius, weaponPlayerSplashDamage, weaponEnemySplashDamage, FLSystem.DMG_SPLASH_RPG);

		Persistent.GetPlatform().EvaluateRocketScript(this);
	}
}

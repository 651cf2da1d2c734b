/*
 * Runs a chicken boss from its Animation clips: Start adds animation events that call this
 * component's methods at set frames, so clip playback drives sounds, bullet raycasts, egg launches
 * and the switch to the next clip. After landing the boss alternates between the Shoot and Eggs
 * clips on itself and every object in otherAnimatedObjects. Damage arrives through ApplyDamage or
 * ApplySplashDamage, lowers health, updates the HUD bar and score, and can knock the Shoot clip
 * back a little. When health reaches zero, Update sets a flag that the current clip acts on,
 * leading to StartDying and a coroutine that loops a twitch clip and ends the level as won.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ChickenBossScript : MonoBehaviour
{
	
	
	/// <summary>
	/// Each of these must have an Animation with clips named like this object's, because the clip
	/// switches and time jumps address every object's states by the same names.
	/// </summary>
	public GameObject[] otherAnimatedObjects;
	
	public GameObject[] bulletSpawners;
	
	public GameObject eggSpawner;
	
	public GameObject eggSpawnParticles;
	
	public float eggSpawnParticlesLifeTime = 0.5f;
	
	public GameObject chickenLandParticles;
	
	public float startShootingTime = 1.0f;
	
	public float endShootingTime = 3.0f;
		
	/// <summary>
	/// Used as a step in frames, not seconds, between FireBullet events inside the Shoot clip.
	/// </summary>
	public float shootEvery = 0.75f;
	
	/// <summary>
	/// Half-range of the random vertical jitter added to each bullet ray's start point.
	/// </summary>
	public float bulletSpawnOffset = 10.0f;
	
	public int damageDoneByBullet = 15;
	
	public GameObject explodingEgg;
	
	public float shootEggForceMin = 1000.0f;
	
	public float shootEggForceMax = 1600.0f;
	
	/// <summary>
	/// Scale the waiting egg has while parented to eggSpawner; FireEgg restores it to one.
	/// </summary>
	public Vector3 eggScaleInsideCloaca = new Vector3(0.05f, 0.05f, 0.05f);
	
	public float minEggTime = 20.0f;
	
	public float maxEggTime = 30.0f;
	
	public float maxHealth = 10000.0f;
	
	/// <summary>
	/// Seconds subtracted from animation time when a hit lands while the Shoot clip is between
	/// startShootingTime and endShootingTime.
	/// </summary>
	public float returnShootAnimInTimeWhenShot = 0.1f;
	
	/// <summary>
	/// Seconds after such a knock-back during which further hits cannot knock back again.
	/// </summary>
	public float timeoutShotTime = 0.15f;

	public float bulletDamageMultiplier = 1.0f;
	
	public float splashDamageMultiplier = 1.0f;
	
/// <summary>
/// Half-period of the muzzle flicker: blasts are hidden for this many seconds, then shown for as
/// many.
/// </summary>
public float blastersFlickerSpeed = 0.05f;
	public float minBlasterScale = 0.2f;
    public float maxBlasterScale = 0.4f;
	
	// Non-public variables!
    private GameObject[] allAnimatedObjects;
	
	/// <summary>
	/// Egg waiting at eggSpawner for the next FireEgg; replaced by a new one each time one is
	/// fired.
	/// </summary>
	private GameObject currentEgg;
	
	/// <summary>
	/// Set from maxHealth with the fraction cut off, and may go below zero.
	/// </summary>
	private int health;
	
	/// <summary>
	/// True from the moment health is zero until StartDying runs; the active clip checks it to hand
	/// over to the death clip.
	/// </summary>
	private bool shouldStartDying = false;
	
	/// <summary>
	/// Set once by StartDying so that Update stops raising shouldStartDying again.
	/// </summary>
	private bool isDying = false;
	
	/// <summary>
	/// Remaining knock-back cooldown in seconds; counts down in Update.
	/// </summary>
	private float timeoutShot = 0.0f;
	
	private bool shootingBullets = false;
	
	/// <summary>
	/// Counts down from twice blastersFlickerSpeed while bullets fire and drives the show/hide
	/// flicker.
	/// </summary>
	private float blastTimer = 0.0f;
	
	/// <summary>
	/// Handle to the looping gun sound so it can be stopped when the boss dies.
	/// </summary>
	private AudioSource shootingSound;
	
	/// <summary>
	/// Hits on colliders not listed here are ignored; each entry supplies damage and bonus
	/// multipliers.
	/// </summary>
	public ColliderTuple[] colliders;
	
	// Precomputed stuff
	private static float fouroverPi = 4.0f / Mathf.PI;
	
	/// <summary>
	/// Throws on the first missing reference or component, and hides every spawner's Blast child so
	/// muzzle flashes start off.
	/// </summary>
	public void Awake() {
		
		if(!animation) {
			throw new Exception("Please add an animation!");
		}
		
		foreach(GameObject go in otherAnimatedObjects) {
			if(!go.animation) {
				throw new Exception("Please add an animation to " + go.name + "!");
			}
		}
		
		if(bulletSpawners.Length == 0) {
			throw new Exception("Please add some bulletSpawners!");
		}
		
		foreach(GameObject go in bulletSpawners) {
			if(!go) {
				throw new Exception("Some bulletSpawners is null!");
			}
			Transform blast = Utils.Find(go.transform, "Blast");
			
			if(!blast) {
				throw new Exception("Couldn't find a Blast on this spawner!");
			}
			
			Utils.setRender(blast, false);
		}
		
		if(!eggSpawner) {
			throw new Exception("Please add an eggSpawner!");
		}
		
		if(!eggSpawnParticles) {
			throw new Exception("Please add an eggSpawnParticles!");		
		}
		
		if(!chickenLandParticles) {
			throw new Exception("Please add a chickenLandParticles!");		
		}
		
		if(!explodingEgg) {
			throw new Exception("Please add an explodingEgg!");
		}
		
		if(!explodingEgg.rigidbody) {
			throw new Exception("Please add a rigidbody to the explodingEgg!");
		}
		
		if(!explodingEgg.GetComponent(typeof(ExplodingEggScript))) {
			throw new Exception("Please add an ExplodingEggScript to the explodingEgg!");
		}
		
		if(!audio) {
			throw new Exception("Please add an AudioSource!");
		}
		
		
	}

	public void MakeUsed_IgnoreMe() {
		FireBullet();
		FireEgg();
		LandFinished();
		ShootFinished();
		DieFinished();
		Die_TwitchLoopFinished();
		StartShootingBullets();
		EndShootingBullets();
		PlayChickenGlock();
		PlayChickenScream();
		PlayChickenLoadingGuns();
		PlayChickenUnloadingGuns();
		PlayChickenTurnAround();
		PlayChickenShakingHisAss();
		PlayChickenPushingEgg();
		PlayChickenTurnBack();
		PlayChickenDying();
		PlayChickenLand();
		PlayChickenDeadTwitch();
		PlayChickenShootingBullets();
	}
	
	/// <summary>
	/// Converts a frame number to seconds with the clip's frame rate, e.g. frame 54 at 30 fps
	/// becomes 1.8 s.
	/// </summary>
	private void AddAnimEvent(AnimationClip clip, float frame, string functionName) {
		
		AnimationEvent animEvent = new AnimationEvent();
		
		animEvent.time = GetTimeByFrame(clip, frame);
		animEvent.functionName = functionName;
		clip.AddEvent(animEvent);
	}
	
	private float GetTimeByFrame(AnimationClip clip, float frame) {
		return frame /clip.frameRate;
	}
	
	private void PlayChickenLand() {
		PlayChickenSound(GameSounds.instance.chickenLand);
		
		Instantiate(chickenLandParticles, transform.position, transform.rotation);
	}
	
	private void PlayChickenGlock() {
		PlayChickenSound(GameSounds.instance.chickenGlocking);
	} 
	
	private void PlayChickenScream() {
		PlayChickenSound(GameSounds.instance.chickenScreaming);
	}
	
	private void PlayChickenLoadingGuns() {
		PlayChickenSound(GameSounds.instance.chickenLoadingGuns);
	}

	private void PlayChickenUnloadingGuns() {
		PlayChickenSound(GameSounds.instance.chickenUnloadingGuns);
	}	
	
	private void PlayChickenTurnAround() {
		PlayChickenSound(GameSounds.instance.chickenTurnAround);
	}

	private void PlayChickenShakingHisAss() {
		PlayChickenSound(GameSounds.instance.chickenShakingHisAss);
	}	
	
	private void PlayChickenPushingEgg() {
		PlayChickenSound(GameSounds.instance.chickenPushingEgg);
	}

	private void PlayChickenTurnBack() {
		PlayChickenSound(GameSounds.instance.chickenTurnBack);
	}	
	
	private void PlayChickenDying() {
		PlayChickenSound(GameSounds.instance.chickenDying);
	}
	
	private void PlayChickenDeadTwitch() {
		PlayChickenSound(GameSounds.instance.chickenDeadTwitch);
	}

	private void PlayChickenShootingBullets() {
		shootingSound = PlayChickenSound(GameSounds.instance.chickenShootingBullets);
	}	
	
	public void Start()  {
		
		// Only this object's clips get events, so the handlers below run once per event, not once
		// per animated object.
		foreach(AnimationState state in animation) {	
			AnimationEvent animEvent = new AnimationEvent();
			animEvent.time = state.clip.length;
			// Each clip calls "<clip name with spaces as underscores>Finished" at its last moment,
			// e.g. "Die TwitchLoop" calls Die_TwitchLoopFinished.
			animEvent.functionName = state.clip.name.Replace(" ", "_") + "Finished";
			state.clip.AddEvent(animEvent);
			
			if(state.name == "Land") {
				AddAnimEvent(state.clip, 6, "PlayChickenLand");
				AddAnimEvent(state.clip, 25, "PlayChickenGlock");
			}
			
			if(state.name == "Shoot") {

				AddAnimEvent(state.clip, 6, "PlayChickenScream");
				AddAnimEvent(state.clip, 32, "PlayChickenLoadingGuns");
				AddAnimEvent(state.clip, 54, "StartShootingBullets");
				AddAnimEvent(state.clip, 300, "EndShootingBullets");
				
				// Steps in frames: with shootEvery 0.75, events land at 54, 54.75, 55.5 and so on,
				// 328 in all before frame 300.
				for(float frame = 54; frame < 300; frame += shootEvery) {
					AddAnimEvent(state.clip, frame, "FireBullet");
				}	
			}
			
			if(state.name == "Eggs") {
				
				AddAnimEvent(state.clip, 0, "PlayChickenTurnAround");
				
				AddAnimEvent(state.clip, 72, "PlayChickenShakingHisAss");
				AddAnimEvent(state.clip, 95, "PlayChickenPushingEgg");
				AddAnimEvent(state.clip, 103, "FireEgg");
				
				AddAnimEvent(state.clip, 116, "PlayChickenPushingEgg");
				AddAnimEvent(state.clip, 124, "FireEgg");
				
				AddAnimEvent(state.clip, 132, "PlayChickenShakingHisAss");
				AddAnimEvent(state.clip, 146, "PlayChickenPushingEgg");
				AddAnimEvent(state.clip, 154, "FireEgg");
				
				AddAnimEvent(state.clip, 172, "PlayChickenTurnBack");
			}
			
			if(state.name == "Die") {
				AddAnimEvent(state.clip, 0, "PlayChickenDying");
			}
			
			if(state.name == "Die TwitchLoop") {
				AddAnimEvent(state.clip, 10, "PlayChickenDeadTwitch");
				AddAnimEvent(state.clip, 21, "PlayChickenDeadTwitch");
				AddAnimEvent(state.clip, 76, "PlayChickenDeadTwitch");
			}
		}
		
		// Slot zero holds this object, so all clip switches, cross-fades and time jumps cover the
		// boss and its extra objects together.
		allAnimatedObjects = new GameObject[otherAnimatedObjects.Length + 1];
		allAnimatedObjects[0] = this.gameObject;
		
		for(int i = 0; i < otherAnimatedObjects.Length; i++) {
			allAnimatedObjects[i+1] = otherAnimatedObjects[i];
		}
		
		// The first egg must exist before an Eggs clip fires FireEgg.
		AttachNewEgg();
		
		health = (int) maxHealth;
		UpdateChickenHealthBar();
	}
	
	/// <summary>
	/// The egg is parented so it follows the spawner while the animation moves; Update keeps its
	/// rigidbody asleep until it is launched.
	/// </summary>
	private void AttachNewEgg() {
		currentEgg = (GameObject) Instantiate(explodingEgg, 
			eggSpawner.transform.position,
			explodingEgg.transform.rotation);
			
		currentEgg.transform.parent = eggSpawner.transform;
		currentEgg.transform.localScale = eggScaleInsideCloaca;
	}
	
	private AudioSource PlayChickenSound(SoundDesc sound) {
		return Sounds.PlayClipAtPoint(transform.position, sound);
	}
	
	public void Update() {
		// Putting the waiting egg back to sleep each frame stops physics from moving it away from
		// the spawner.
		if(currentEgg) {
			currentEgg.rigidbody.Sleep();
		}
		
		if(timeoutShot > 0.0f) {
			timeoutShot -= Time.deltaTime;
		}
		
		if(health <= 0) {
			// Stays true each frame until StartDying sets isDying; after that it stays false.
			shouldStartDying = !isDying;
			
			shootingBullets = false;
			if(shootingSound) {
				shootingSound.Stop();
			}
			
			RenderBlasters(false);
			
			audio.Stop();
		}
		
		AnimationState eggState = animation["Eggs"];
		// While dying during Eggs, a time between 25/30 ≈ 0.83 s and 173/30 ≈ 5.77 s is jumped
		// straight to 5.77 s, skipping the egg-laying events so EggsFinished comes soon and starts
		// the death.
		if(eggState.weight > 0.0f && shouldStartDying) {
			
			float cutTime = 25/30.0f;
			float finishCutTime = 173/30.0f;
			
			if(eggState.time > cutTime && eggState.time < finishCutTime) {
				SetTimeAll("Eggs", finishCutTime);
			}
		}
		
		AnimationState shootingState = animation["Shoot"];
		// Shoot has no such shortcut; dying starts at once while it has any weight.
		if(shootingState.weight > 0.0f && shouldStartDying) {
			StartDying();
		}
		
		if(shootingBullets) {
			// Example with flicker speed 0.05: at 0 blasts hide and the timer becomes 0.1; once it
			// drops to 0.05 they show; at 0 they hide again.
			if(blastTimer <= 0.0f) {
				RenderBlasters(false);
				blastTimer = blastersFlickerSpeed * 2;
			} else if(blastTimer <= blastersFlickerSpeed) {
				RenderBlasters(true);
			}
			blastTimer -= Time.deltaTime;
		}
		
	}
	
	/// <summary>
	/// Each call picks a new random Y scale for every blast, even when hiding, so each visible
	/// flash differs in length.
	/// </summary>
	private void RenderBlasters(bool render) {
		foreach(GameObject go in bulletSpawners) {
			Transform blast = Utils.Find(go.transform, "Blast");
			float newScale = UnityEngine.Random.Range(minBlasterScale, maxBlasterScale);
			Vector3 blastScale = blast.transform.localScale;
			blastScale.y = newScale;
			blast.transform.localScale = blastScale;
			Utils.setRender(blast, render);
		}
	}
	
	private void UpdateChickenHealthBar() {
		FLHUD hud = FLHUD.GetInstance();
		
		if(hud) {
			// Clamped below at 0 so an overkill hit does not give a negative bar.
			float percent = Mathf.Max(0, health / maxHealth);
			hud.SetChickenBossHealthPercentage(percent);
		}
	}
	
	/// <summary>
	/// The score gains the raw weapon damage, while health loses that damage times the collider's
	/// multiplier, cut to an int.
	/// </summary>
	public void ApplyDamage(Collider collider, Weapon weapon) {
		var colliderTuple = FindColliderTuple(collider);
		if(colliderTuple != null && IsAlive()) {
			int dmg = weapon.GetBulletDamage();
			ApplyDamage((int) (dmg * colliderTuple.damageMultiplier));
			
			ScorePair scorePair = ScoreSystem.GetInstance().GetScorePair();
			scorePair.timer = 0;
			scorePair.alpha = 1.0f;
			scorePair.score += dmg;
			scorePair.bonusScore = (int) (scorePair.bonusScore + dmg * colliderTuple.bonusMultiplier);
			scorePair.csps = scorePair.score ^ 3068745;
		}
	}
	
	public void ApplySplashDamage(Collider collider, int damage) { 
		var colliderTuple = FindColliderTuple(collider);
		if(colliderTuple != null && IsAlive()) {
			ApplyDamage((int) (damage * colliderTuple.damageMultiplier));
			
			ScorePair scorePair = ScoreSystem.GetInstance().GetScorePair();
			scorePair.timer = 0;
			scorePair.alpha = 1.0f;
			scorePair.score += damage;
			scorePair.bonusScore = (int) (scorePair.bonusScore + damage * colliderTuple.bonusMultiplier);
			scorePair.csps = scorePair.score ^ 3068745;
		}
	}
	
	/// <summary>
	/// Linear search returning the first entry whose collider matches; logs and returns null
	/// otherwise, which makes both damage entry points ignore the hit.
	/// </summary>
	private ColliderTuple FindColliderTuple(Collider collider) {
		foreach(ColliderTuple tuple in colliders) {
			if(tuple.collider == collider) {
				return tuple;
			}
		}
		
		Debug.Log("Couldn't find collider in chicken colliders: " + collider);
		return null;
	}
	
	private void ApplyDamage(int damage) {
		health -= damage;
		UpdateChickenHealthBar();
		
		
		bool hitDuringShoot = false;
		// Every state of an animation that is playing Shoot is checked, not just the Shoot state.
		// Example: start 1.0, knock-back 0.1, time 1.5 becomes 1.4, and the cooldown then blocks
		// further knock-backs for timeoutShotTime.
		foreach(GameObject go in allAnimatedObjects) {
			if (go.animation.IsPlaying("Shoot")) {
				foreach(AnimationState state in go.animation) {
					if (timeoutShot <= 0.0f && state.time > startShootingTime + returnShootAnimInTimeWhenShot && state.time < endShootingTime ) {
						state.time = state.time - returnShootAnimInTimeWhenShot;
						hitDuringShoot = true;
					}
				}
			}
		}
		if(hitDuringShoot) {
			timeoutShot = timeoutShotTime;
		}
	}
	
	private void StartShootingBullets() {
		shootingBullets = true;
		PlayChickenShootingBullets();
	}
	
	private void EndShootingBullets() {
		shootingBullets = false;
		PlayChickenUnloadingGuns();
		RenderBlasters(false);
	}
	
 	/// <summary>
 	/// Casts one ray per spawner along its right axis; only a hit tagged Player deals damage and
 	/// shows a direction marker on the HUD.
 	/// </summary>
 	private void FireBullet() {
		
		foreach(GameObject go in bulletSpawners) {
			Vector3 pos = go.transform.position;
			pos.y += UnityEngine.Random.Range(-bulletSpawnOffset, bulletSpawnOffset);
				
			Vector3 dir = go.transform.right;
			
			RaycastHit hit = new RaycastHit();
			if(Physics.Raycast(pos, dir, out hit)) {
				FLSystem flSystem = FLSystem.GetInstance();
				if(flSystem == null) {
					Debug.Log("system is null");
					// Without the system instance the remaining spawners are skipped for this
					// shot.
					break;
				}
				flSystem.EmitImpact(hit.point, hit.collider.tag);
				
				if(hit.collider.tag == "Player") {
					ThirdPersonController playerController = flSystem.GetPlayerController();
					playerController.ApplyDamage(hit.point, damageDoneByBullet);
		
					// Compute angle between player and chicken and slap 'em silly
					Vector3 chickenPos = playerController.transform.InverseTransformPoint(transform.position);
					chickenPos.y = 0;
					chickenPos = chickenPos.normalized;
					// The chicken's position in the player's local XZ plane becomes one of eight
					// directions: ahead (z=1) gives atan2 = π/2, times 4/π is 2, so 0; right gives
					// 2, behind 4, and left gives 4 → -2 → 6 after the wrap below.
					int dir8 = 2 - Mathf.RoundToInt(fouroverPi * Mathf.Atan2(chickenPos.z, chickenPos.x));
					if(dir8 < 0) dir8 += 8;
					FLHUD.GetInstance().EnableHit(dir8);
				}
			}
		}
	}
	
	private void FireEgg() {
		// Unparenting first makes the scale of one a world scale instead of one relative to the
		// spawner.
		currentEgg.transform.parent = null;
		currentEgg.transform.localScale = Vector3.one;
		
		currentEgg.rigidbody.WakeUp();
		
		float eggForce = UnityEngine.Random.Range(shootEggForceMin, shootEggForceMax);
		// Pushes along the spawner's negative right axis with a random force; the egg then arms
		// its own fuse for 20–30 seconds by default.
		currentEgg.rigidbody.AddForce(-eggSpawner.transform.right * eggForce);
		
		var explodingEggComp = (ExplodingEggScript) currentEgg.GetComponent(typeof(ExplodingEggScript));		
		float newEggTime = UnityEngine.Random.Range(minEggTime, maxEggTime);
		explodingEggComp.StartTimer(newEggTime);

		
		AttachNewEgg();
	}
	
	/// <summary>
	/// Landing leads into the same hand-off as the end of Eggs, so the first attack after landing
	/// is Shoot.
	/// </summary>
	private void LandFinished() {
		EggsFinished();
	}
	
	/// <summary>
	/// Shoot and Eggs hand off to each other in a loop unless death is pending.
	/// </summary>
	private void ShootFinished() {
		if(shouldStartDying) {
			StartDying();
			return;
		}
		
		foreach(GameObject go in allAnimatedObjects) {
			go.animation.clip = go.animation["Eggs"].clip;
			go.animation.Rewind();
			
			go.animation.Play();
		}
	}
	
	private void EggsFinished() {
		if(shouldStartDying) {
			StartDying();
			return;
		}
		
		foreach(GameObject go in allAnimatedObjects) {
			go.animation.clip = go.animation["Shoot"].clip;
			go.animation.Rewind();
			
			go.animation.Play();
		}
	}
	
	
	
	/// <summary>
	/// Clears the flag before starting so repeated calls from Update or clip ends do not restart
	/// the death.
	/// </summary>
	private void StartDying() {
		shouldStartDying = false;
		isDying = true;
		CrossFadeAll("Die", 0.3f);
		StartCoroutine(DieSequence());
	}
	
	private void DieFinished() {
		
	}

	private void Die_TwitchLoopFinished() {
		
	}

	private void CrossFadeAll(string name, float time) {
		foreach(GameObject go in allAnimatedObjects) {
			var animation = go.animation;
			animation.CrossFade(name, time);
		}
	}
	
	private void SetTimeAll(string animName, float time) {
		foreach(GameObject go in allAnimatedObjects) {
			var state = go.animation[animName];
			state.time = time;
		}
	}
	
	public bool IsAlive() {
		return health > 0;
	}
	
	/// <summary>
	/// Waits for the length of this object's Die clip, then loops the twitch clip on all objects,
	/// unlocks the achievement and tells the system the level is won.
	/// </summary>
	private IEnumerator DieSequence() {
		yield return new WaitForSeconds(animation["Die"].clip.length);
		
		foreach(GameObject go in allAnimatedObjects) {
			go.animation.clip = go.animation["Die TwitchLoop"].clip;
			go.animation.Rewind();
			go.animation.Play();
		}
		
		// Unlock achievement
		Persistent.GetPlatformPlugin().UnlockAchievement(eAchievement.CHICKEN);
		
		// do a win
		FLSystem.GetInstance().SetEndSequenceMode( FLSystem.ESM_WON );
		
		yield break;
	}
}

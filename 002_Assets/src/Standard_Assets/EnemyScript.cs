/*
 * Drives one enemy character through a per-frame state machine: following a path, attacking the
 * player, shooting the townhall door, dying and being removed. Each frame, Update dispatches on
 * the current state, and the state handlers end in UpdateMove. UpdateFireAt is shared by all
 * attacking states to turn, aim, fire or reload. Damage enters through ApplyDamage or
 * ApplySplashDamage, both of which run through HandleDamage to lower hit points, swap the skin
 * texture and possibly switch to DYING. Awake must resolve the model, animator and textures before
 * Start builds the weapon from modelWeaponDescriptor.
 */
using UnityEngine;
using System;


/// <summary>
/// Only PATHEVAL, ATTACK and SHOOTDOOR count as alive in IsAlive; DYING and DEAD stop damage and
/// movement.
/// </summary>
public enum EnemyState {
	PATHEVAL,
	ATTACK,
	DYING,
	DEAD,
	SHOOTDOOR
}



/// <summary>
/// RequireComponent makes Unity add a ThirdPersonPlayerAnimation when this script is attached, so
/// the cast in Awake finds one.
/// </summary>
[System.Serializable]
[RequireComponent (typeof(ThirdPersonPlayerAnimation))]
public class EnemyScript : MonoBehaviour 
{
	public float maxHP = 100;
	private float hitPoints;
	/// <summary>
	/// Multiplied by walkSpeed (0 or 1) in UpdateMove, so it is the actual movement speed; Start
	/// may overwrite it in hyper speed mode.
	/// </summary>
	public int runSpeed = 30;

	/// <summary>
	/// Together with dynamitePoint2 this bounds a rectangle in the enemy's local x/y plane; point1
	/// is the upper-right corner and point2 the lower-left corner, as tested in ApplyDamage.
	/// </summary>
	static Vector2 dynamitePoint1 = new Vector2(0.3030518f, 1.624852f);
	static Vector2 dynamitePoint2 = new Vector2(-0.3946766f, 1.055058f);

	public EnemyType enemyType = EnemyType.AK47;

	public ModelWeaponDescriptor modelWeaponDescriptor;

	public int attackDistance = 0;
	public int attackStopDistance = 10;
	public int pathAttackStartDistance = 10;
	public int pathAttackStartAccuracy = 4;
	public int pathAttackMaxAccuracyDistance = 5;
	public float pathAttackMaxAccuracyAccuracy = 0.4f;

	/// <summary>
	/// A hit counts as a head shot when its local y is above this value, which is 2 by default.
	/// </summary>
	public float headShotThreshold = 2;

	private float nextShootTimer = 0;
	public float extraShootTime = 1; 
	public float shootVariation = 1;

	/// <summary>
	/// Scales an angle in radians to eighths of a turn, which are the eight hit-direction sectors
	/// used in UpdateFireAt.
	/// </summary>
	static float fouroverPi = 4 / Mathf.PI;

	//characterOffset is applied to the world position when the rayCast is made to hit the player.
	//This offset is needed to target the center of the body when the height of the controller changes
	//preferably we'd model_with_aimpoint, but this is what we have
	static Vector3 characterOffset = new Vector3(0, 2, 0);

	//aimOffset is the same as characterOffset, but is applied to both postions (enemy and player) and the
	//enemy uses it to target the player by it's chest, thus not aiming at it's feed or über buttox :)
	//This might result in the enemy shooting its own legs, but who cares
	static Vector3 aimOffset = new Vector3(0, 2, 0);

	public bool IsAlive()
	{
		return state == EnemyState.PATHEVAL || 
			   state == EnemyState.ATTACK ||
			   state == EnemyState.SHOOTDOOR;
	}

	void PlayHitSound() {
		// A new scream starts only after the previous one has finished; hits that land during a
		// scream play a blood splatter instead.
		if (Time.time > screamTimer) {
			SoundDesc soundDesc = Sounds.PlayClipAtPoint(transform.position, GameSounds.instance.enemyScreams);
			screamTimer = Time.time + soundDesc.clip.length;
		}else{
			Sounds.PlayClipAtPoint(transform.position, GameSounds.instance.bloodSplatterB);
		}
	}

	void PlayDieSound() {
		Sounds.PlayClipAtPoint(transform.position, GameSounds.instance.enemyDieScreams);
	}

	public void ApplySplashDamage(Vector3 posWS, int splashType, int damage) {
		if (!IsAlive()) return;
		Vector3 localPos = transform.InverseTransformPoint(posWS);
		HandleDamage(localPos, damage);
		// Only a kill caused by this splash call adds the exploder score, because IsAlive was true
		// on entry.
		if (!IsAlive()) ScoreSystem.GetInstance().AddEvent(ScoreEvent.EXPLODE, "exploder", GameplaySettings.GetGlobals().GetExploderKillBloodMoney());
	}

	public void ApplyDamage(Vector3 posWS, Weapon weapon) {
		if (!IsAlive()) return;
		Vector3 localPos = transform.InverseTransformPoint(posWS);
		// An exploder hit from the front inside the dynamite rectangle (x between -0.39 and 0.30,
		// y between 1.06 and 1.62) detonates at once: it spawns an explosion, applies splash
		// damage around itself and is destroyed without going through HandleDamage.
		if (enemyType == EnemyType.Exploder && localPos.z > 0 && localPos.x > dynamitePoint2.x && localPos.x < dynamitePoint1.x && localPos.y > dynamitePoint2.y && localPos.y < dynamitePoint1.y) {
			FLSystem.GetInstance().SpawnEnemyExplosion(transform.position, transform.rotation);
			GlobalSettings globals = GameplaySettings.GetGlobals();
			FLSystem.ApplySplashDamage(transform.position, globals.GetExploderDynamiteRadius(), globals.GetEnemyDamageExploderDynamiteHit(), globals.GetPlayerDamageExploderDynamiteHit(), FLSystem.DMG_SPLASH_DYNAMITE);
			Destroy(gameObject);
		}else{
			// Any direct hit alerts the enemy, so on its next path update within range it shoots
			// back instead of scanning for the player.
			alerted = true;
			bool headShot = IsHeadShot(posWS);
			int damage = !headShot ? weapon.GetBulletDamage() : weapon.GetHeadshotDamage();
			HandleDamage(localPos, damage);

			if (!IsAlive()) {//NPC dead
				ScoreEvent scoreEvent;
				int money;
				
				if (headShot) {
					SpawnHeadlessDeath();
					scoreEvent = ScoreEvent.HEADSHOT;
					money = weapon.headshotKillBloodMoney;
				} else {
					// A shotgun kill replaces the body with a prefab by destroying the whole
					// object; other non-headshot kills keep the normal dying animation.
					if (weapon.name == "Shotgun") SpawnShotgunDeath();
					scoreEvent = ScoreEvent.KILL;
					money = weapon.normalKillBloodMoney;
				}
		
				ScoreSystem.GetInstance().AddEvent(scoreEvent, weapon.name, money);
			}
		}
	}
	
	void HandleDamage(Vector3 localPos, int damage) {
		// Hit points can go below zero. The texture swap and the death check both read the value
		// after subtraction.
		hitPoints -= damage;

		ValidateDiffuseTexture();

		if (hitPoints <= 0) {
			PlayDieSound();
			state = EnemyState.DYING;
			animator.SetMode(ThirdPersonPlayerAnimation.PRIO_DIE, false);
			weapon.SetShowWeapon(false);
			// Removing the CharacterController makes UpdateMove return early, and it stops the
			// body from blocking other controllers.
			Destroy(GetComponent(typeof(CharacterController)));
		}else{
			PlayHitSound();
			animator.Hit(localPos);
		}
	}
	
	bool IsHeadShot(Vector3 posWS) {
		return transform.InverseTransformPoint(posWS).y > headShotThreshold;
	}

	public Mesh headlessMesh;

	void SpawnHeadlessDeath() {
		skinnedMeshRenderer.sharedMesh = headlessMesh;
		Sounds.PlayClipAtPoint(transform.position, GameSounds.instance.bloodSplatterC);

		// Removes a child named "XmasHead" if one exists, so the headless mesh is not drawn with
		// that object still attached.
		Transform headTransform = Utils.Find(gameObject.transform, "XmasHead");
		if (headTransform) Destroy(headTransform.gameObject);

		GameObject headExplodePrefab = FLSystem.GetInstance().headExplodePrefab;
		if (headExplodePrefab) {
			GameObject newObj = (GameObject) Instantiate(headExplodePrefab, transform.position, transform.rotation);
			Destroy(newObj, 3);
		}
	}

	void SpawnShotgunDeath() {
		// Unity defers Destroy to the end of the frame, so transform.position is still readable
		// for the prefab spawn below.
		Destroy(gameObject);

		GameObject shotgunKillPrefab = FLSystem.GetInstance().shotgunKillPrefab;
		if (shotgunKillPrefab) {
			GameObject newObj = (GameObject) Instantiate(shotgunKillPrefab, transform.position, transform.rotation);
			Destroy(newObj, 3);
		}
	}

	public Texture skinDiffuse0;
	public Texture skinDiffuse1;
	public Texture skinDiffuse2;
	public Texture skinDiffuse3;

	private int skinDiffuseIndex = 0;
	private Texture[] skinDiffuseTextures;

	/// <summary>
	/// Switches to a transparent material that keeps the current tint, plays any Animation on the
	/// renderer (which can fade it), and removes the enemy after two seconds.
	/// </summary>
	public void FadeOutAndDestroy(Texture texture) {
		Material newMaterial = new Material(Shader.Find( "Transparent/Diffuse" ));
		newMaterial.mainTexture = texture;
		newMaterial.color = skinnedMeshRenderer.material.color;
		skinnedMeshRenderer.material = newMaterial;
		Animation anim = (Animation) skinnedMeshRenderer.GetComponent(typeof(Animation));
		if (anim) anim.Play();
		Destroy(gameObject, 2);
	}

	private SkinnedMeshRenderer skinnedMeshRenderer;

	private EnemyState state = EnemyState.PATHEVAL;

	private bool alerted = false;

	private Transform modelNode;
	public Transform GetModelNode() { return modelNode; }

	CollisionFlags collisionFlags;

	Vector2 walkDirection = Vector2.zero;
	float walkSpeed = 0;
	private PathEvaluator pathEval = null;

	private ThirdPersonPlayerAnimation animator;
	private Weapon weapon;
	private float screamTimer = 0;
	private float alertTimer = 0;

	public void Awake()
	{
		string modelNodeName = null;
		string weaponName = null;

		if (enemyType == EnemyType.AK47) {
			modelNodeName = "EnemyOfficerFBX";
			weaponName = "Famas";
		}else if (enemyType == EnemyType.RPG) {
			modelNodeName = "EnemyCommandoFBX";
			weaponName = "RPG";
		}else if (enemyType == EnemyType.Exploder) {
			modelNodeName = "EnemyGruntFBX";
			weaponName = "Pistol";
		}else throw new Exception("Unknown enemy weapon type");
		
		// enemyType only chooses which child model to animate; the weapon itself is built later in
		// Start from modelWeaponDescriptor.
		modelNode = transform.Find(modelNodeName);
		if (!modelNode) throw new Exception("Couldn't find model: " + modelNodeName);

		if (!headlessMesh) throw new Exception("Please assign headlessMesh");

		animator = (ThirdPersonPlayerAnimation) GetComponent(typeof(ThirdPersonPlayerAnimation));
		animator.SetAnimationNode(modelNode);
		animator.SetAimRotationTransform(modelNode.Find("PlayerArmature/master/spinebase/spine.top"));
		
		hitPoints = maxHP;

		// All four damage textures are required, because ValidateDiffuseTexture can select any
		// index from 0 to 3.
		if (!skinDiffuse0 || !skinDiffuse1 || !skinDiffuse2 || !skinDiffuse3) throw new Exception("Please assign all skin diffuse maps");

		skinDiffuseTextures = new Texture[]{skinDiffuse0, skinDiffuse1, skinDiffuse2, skinDiffuse3};

		skinnedMeshRenderer = (SkinnedMeshRenderer) GetComponentInChildren(typeof(SkinnedMeshRenderer));
	}
	
	public void ValidateDiffuseTexture() {
		// Maps health to one of four skins, from 0 (unhurt) to 3 (near death). With maxHP 100: at
		// 100 HP, (400-1)/100 = 3.99 → 3 → index 0; at 60 HP, 2.39 → 2 → index 1; at 26 HP, 1.03 →
		// 1 → index 2; at 25 HP, 0.99 → 0 → index 3. Negative health, such as -50, gives -2 → 5,
		// which the clamp turns into 3.
		int index = (int) ((4 * hitPoints - 1) / maxHP);
		index = Mathf.Clamp(3 - index, 0, 3);
		if (index != skinDiffuseIndex) {
			skinnedMeshRenderer.material.mainTexture = skinDiffuseTextures[index];
			skinDiffuseIndex = index;
		}
	}

	public void Start()
	{
		FLSystem flSystem = FLSystem.GetInstance();
		// Override attack mode skips path following entirely and starts the enemy in ATTACK.
		if (flSystem.overrideAttackMode) state = EnemyState.ATTACK;
		if (flSystem.hyperSpeedMode) runSpeed = (int)  flSystem.hyperSpeedModeSpeed;

		SetWalkSpeed(1);

		
		WeaponDefinition weaponDef = GameplaySettings.GetWeaponDef(modelWeaponDescriptor.name, GameplaySettings.WD_ENEMY);
		WeaponUserData weaponUserData = new WeaponUserData();
		weaponUserData.name = modelWeaponDescriptor.name;
		weaponUserData.collected = true;

		// Only the names "AK47", "RPG" and "Pistol" are accepted; any other descriptor name throws
		// here.
		if (modelWeaponDescriptor.name == "AK47") {
			weapon = new AutomaticWeapon(weaponDef, modelWeaponDescriptor, weaponUserData);
		}else if (modelWeaponDescriptor.name == "RPG") {
			weapon = new RPG(weaponDef, modelWeaponDescriptor, weaponUserData);
		}else if (modelWeaponDescriptor.name == "Pistol") {
			weapon = new Weapon(weaponDef, modelWeaponDescriptor, weaponUserData);
		}else throw new Exception("Unknown enemy weapon type");

		Transform handTransform = modelNode.Find("PlayerArmature/master/spinebase/spine.top/Shoulder_L/arm.upper_L/arm.lower_L/hand_L");
		if (!handTransform) throw new Exception("Couldn't find right hand!");
		weapon.InitRightWeapon(handTransform);

		//We need to override the animation of the enemy
		if (enemyType == EnemyType.AK47) weapon.name = "Famas";
		animator.SetWeaponAnimationNames(new string[]{weapon.modelDesc.animationName}, false);
		weapon.SetShowWeapon(true);
		animator.SetCurrentWeapon(weapon);

		GameObject door = GameObject.FindWithTag("TownhallDoor");
		if (door) {

			if (door.collider) {
				CharacterController controller = (CharacterController) GetComponent(typeof(CharacterController));
				// The enemy's controller ignores the door collider so it can reach the door, while
				// raycasts can still hit the door.
				Physics.IgnoreCollision(controller, door.collider, true);
			}else Debug.Log("WARNING: No doorcollider present!");
		}
	}

	public bool CanFire() { return nextShootTimer < Time.time; }
	
	/// <summary>
	/// Every call turns the enemy toward the target, sets its aim and sets its walk direction, even
	/// when the shot timer has not expired. It returns true only when a ray from the chest reaches
	/// the player or the door and a shot or a reload was started. It returns false when it cannot
	/// fire yet or the line of sight is blocked.
	/// </summary>
	public bool UpdateFireAt(Vector3 target) {
		Vector3 pos = transform.position;

		Vector3 dist = target - pos;
		Vector3 dirNorm = dist.normalized;
		Vector3 dirNoHeight = new Vector3(dist.x, 0, dist.z);

		// Only the horizontal direction is used for facing, and the enemy moves halfway toward it
		// each call.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dirNoHeight), 0.5f);

		SetAim(dirNorm);
		SetWalkVector(new Vector2(dirNorm.x, dirNorm.z));

		if (!CanFire()) return false;

		float distanceToTarget = dirNoHeight.magnitude;

		float currentAccuracy;
		if (distanceToTarget < pathAttackMaxAccuracyDistance) {
			currentAccuracy = pathAttackMaxAccuracyAccuracy;
		}else {
			// Spread grows linearly from the close-range accuracy to the start accuracy. With the
			// defaults, at distance 7.5 the factor is (7.5-5)/(10-5) = 0.5, which gives 0.4 +
			// 0.5·3.6 = 2.2. Mathf.Lerp clamps the factor, so beyond distance 10 the spread stays
			// at 4.
			currentAccuracy = Mathf.Lerp(pathAttackMaxAccuracyAccuracy, pathAttackStartAccuracy, (distanceToTarget - pathAttackMaxAccuracyDistance)/(pathAttackStartDistance - pathAttackMaxAccuracyDistance));
		}

		RaycastHit hit;
		if (Physics.Raycast(pos + characterOffset, dist, out hit, dist.magnitude+0.5f)) {
			if (hit.collider.tag == "Player" || hit.collider.tag == "TownhallDoor") {
				if (weapon.CanShoot()) {
					weapon.Shoot();
					weapon.InstantiateBlastObject();
					animator.Shoot();
					// Example: with a fire time of 0.1, extraShootTime 1 and shootVariation 1, the
					// next shot comes 1.1 to 2.1 seconds later.
					nextShootTimer = Time.time + weapon.GetFireTime() + extraShootTime + UnityEngine.Random.value * shootVariation;
				
					// right and down span the plane of the hit surface, so the random offset
					// scatters the aim point across that surface, scaled by currentAccuracy.
					Vector3 right = Vector3.Cross(hit.normal, Vector3.up);
					Vector3 down = Vector3.Cross(right, hit.normal);
				
					//0 y 0 == center, 1 == max
					Vector2 unitCircle = currentAccuracy * UnityEngine.Random.insideUnitCircle;
					Vector3 rndOffset = right*unitCircle.x + down*unitCircle.y;
				
					Vector3 aimPoint = hit.point + rndOffset;

					//rpg is too high
					if (weapon.name == "RPG") aimPoint.y = aimPoint.y - 1.7f;

					Vector3 shotOrigin = weapon.nozzleNode.position;
					//missile is rocket
					if (weapon.name == "RPG") {

						Vector3 projVec = aimPoint - shotOrigin;

						//spawn the projectile at 1/4 of the vector
						shotOrigin = shotOrigin + projVec * 0.25f;

						FLSystem.GetInstance().SpawnRocket(shotOrigin, projVec);

					}else{
						RaycastHit hitShot = new RaycastHit();
						Vector3 direction = aimPoint - shotOrigin;
						// Non-rocket shots cast a second, unlimited ray from the weapon nozzle, so
						// a bullet can hit something other than what the chest ray saw.
						if (Physics.Raycast(shotOrigin, direction, out hitShot, Mathf.Infinity)) {
							FLSystem.GetInstance().EmitImpact(hitShot.point, hitShot.collider.tag);
							if (hitShot.collider.tag == "Player"){
								ThirdPersonController pc = FLSystem.GetInstance().GetPlayerController();
								pc.ApplyDamage(hitShot.point, weapon.GetBulletDamage());
								//Calculate view direction to get the correct angle
								Vector3 viewDir = pc.transform.InverseTransformPoint(transform.position);
								viewDir.y = 0;
								viewDir = viewDir.normalized;
								// Sectors run clockwise from the front. An enemy straight ahead
								// (atan2 = π/2 → 2) gives 0, one to the right (0) gives 2, one
								// behind (-π/2 → -2) gives 4, and one to the left (π → 4) gives
								// -2, which becomes 6. The range -2..6 wraps to 0..7.
								int dir = 2 - Mathf.RoundToInt(fouroverPi * Mathf.Atan2(viewDir.z, viewDir.x));
								if (dir < 0) dir += 8;
								FLHUD.GetInstance().EnableHit(dir);

							}else if (hitShot.collider.tag == "TownhallDoor"){
								FLSystem.GetInstance().HitDoor(weapon.GetBulletDamage());
							}
						}
					}

					Sounds.PlayClipAtPoint(transform.position, weapon.GetModelDesc().blastSounds[0]);
				}else if (weapon.CanReload()){
					animator.Reload();
					weapon.Reload();
					Sounds.PlayClipAtPoint(transform.position, weapon.GetModelDesc().reloadSound);
					nextShootTimer = Time.time + weapon.GetReloadTime() + extraShootTime + UnityEngine.Random.value * shootVariation;
				}else throw new Exception("Invalid state for: "+weapon.name);
				return true;
			}
		}

		return false;
	}

	//Takes a view vector as input, which describes the enemy's vector to the player. Calculates the angles
	//and sets the shooting animation to it (initially, the enemy always looks down)
	void SetAim(Vector3 vec) {
		// The pitch of the look rotation is negated before it is passed to the animator's aim.
		float angle = -Quaternion.LookRotation(vec).eulerAngles.x;
		//why?! cause that's how the animations are set
		animator.SetAimRotation(angle);
	}

	/// <summary>
	/// Detects the player by facing only, using the cosine between the horizontal forward and the
	/// horizontal player direction. A threshold of 0.5 means a cone of ±60°. It never clears
	/// alerted; the callers do that.
	/// </summary>
	public void UpdateAlertMode() {
		Vector3 myDirection = transform.forward;
		myDirection = new Vector3(myDirection.x, 0, myDirection.z);
		Vector3 playerPos = FLSystem.GetInstance().GetPlayerPosition() - transform.position;
		Vector3 playerDir = new Vector3(playerPos.x, 0, playerPos.z);
		float dot = Vector3.Dot(myDirection.normalized, playerDir.normalized);
		if (dot > GameplaySettings.GetGlobals().GetEnemyPlayerMinimumDot()) {
			alerted = true;
		}
	}
	
	public void UpdatePathEvaluator() {
		if (pathEval != null) {
			GameObject player = FLSystem.GetInstance().GetPlayer();

			//if the player is in our range and we don't see him now, then move to him and shoot later
			if (player) {
				float distFromPlayer = Utils.GetAtlasDistance(player.transform, transform);
				// Entering ATTACK returns before pathEval.Update, so path following stops in the
				// same frame.
				if (distFromPlayer < attackDistance){
					state = EnemyState.ATTACK;
					return;
				}else if (distFromPlayer < pathAttackStartDistance) {
					if (!alerted) {
						//Try to catch player out of sight
						UpdateAlertMode();
					}else {
						//Shoot at the player
						UpdateFireAt(player.transform.position);
					}
				}else{
					//The player is not near enough, switch off alert and let me go to my former waypoints
					alerted = false;
				}
			}

			// The path is advanced even while shooting, so an alerted enemy keeps moving along its
			// waypoints as it fires.
			pathEval.Update();

			FLSystem flSystem = FLSystem.GetInstance();
			//Check if this is an explosive man and we are in workout
			//Tell the player if we are approaching the townhall
			if (enemyType == EnemyType.Exploder && !flSystem.GetProtectMode().Equals(ProtectMode.NONE)) {
				float approachTownhallDist = Utils.GetAtlasDistance(transform.position, flSystem.GetTownhallDoorPosition());
				// The message is requested on every frame that the exploder stays inside the
				// radius.
				if (approachTownhallDist < FLSystem.exploderApproachTownhallRadius) {
					flSystem.ShowMessage(Language.Get("MESSAGE_NME_APPROACHING"), 3);
				}
			}
		}
	}
	
	public void UpdateAttackState()
	{
		Vector3 pos = transform.position + aimOffset;
		Vector3 playerPos = FLSystem.GetInstance().GetPlayerPosition() + aimOffset;
		Vector3 dist = playerPos - pos;

		//Check if we see the player
		//why plus 0.5? cause we could otherwise be inside the player collider then
		float distanceToTarget = dist.magnitude + 0.5f;

		RaycastHit hit;
		// The ray can stop on any collider. If nothing is hit within range, the enemy neither
		// changes speed nor fires this frame.
		if (Physics.Raycast(pos, dist, out hit, distanceToTarget)) {
			// The distance check uses whatever the ray hit first, so the enemy also halts when an
			// obstacle is closer than attackStopDistance.
			if (hit.distance < attackStopDistance) {
				SetWalkSpeed(0);
			}else{
				SetWalkSpeed(1);
			}
			// The target is the raw player position because UpdateFireAt adds characterOffset
			// itself.
			UpdateFireAt(FLSystem.GetInstance().GetPlayerPosition());
		}
	}

	public void UpdateShootDoor() {
		//Again, look for a better target, like the player :)
		if (!alerted && ( alertTimer < Time.time) ) {
			UpdateAlertMode();
		}

		if (alerted) {
			//Player in da house! Goo!
			Vector3 playerWorldPos = FLSystem.GetInstance().GetPlayerPosition();
			if (CanFire()) {
				// A false result while firing is allowed means the player was not in line of
				// sight, so the enemy falls back to the door.
				if (!UpdateFireAt(playerWorldPos)) {
					//Player out of sight?
					alerted = false;
					alertTimer = Time.time + 0.5f;
				}
			}else{
				//wait until we can fire again
				UpdateFireAt(playerWorldPos);
			}
		}else{
			// The center of the door collider's bounds and the centers of its six faces are tried
			// in order. The first point with a clear line that leads to a shot or reload ends the
			// search.
			Bounds colBounds = FLSystem.GetInstance().GetTownhallShootCollider().bounds;
			//Are we this stupid, that we cannot find the player?? (Or is he dead?) go blow the fucking door
			Vector3[] doorPoints = new Vector3[]{
				colBounds.center,
				colBounds.center + new Vector3(0, 0, -colBounds.extents.z),
				colBounds.center + new Vector3(0, 0, colBounds.extents.z),
				colBounds.center + new Vector3(0, -colBounds.extents.y, 0),
				colBounds.center + new Vector3(0, colBounds.extents.y, 0),
				colBounds.center + new Vector3(-colBounds.extents.x, 0, 0),
				colBounds.center + new Vector3(colBounds.extents.x, 0, 0)
			};
			for (int i=0;i<doorPoints.Length;i++) {
				if (UpdateFireAt(doorPoints[i])) break;
			}
		}
	}

	public void UpdateMove() {
		float drop = 0;

		// The grounded flags come from the previous Move call; before the first Move there are no
		// flags, so gravity applies.
		if (!IsGrounded()) {
			drop += Physics.gravity.y;
		}

		CharacterController controller = (CharacterController) GetComponent(typeof(CharacterController));
		if (!IsAlive() || !controller) return;

		Vector3 walk = new Vector3(walkDirection.x, 0, walkDirection.y);
		// Gravity is added as a constant downward speed equal to Physics.gravity.y, not
		// accumulated over frames.
		Vector3 newPos = walk * walkSpeed * runSpeed;
		newPos.y = newPos.y + drop;
		
		collisionFlags = controller.Move(newPos * Time.deltaTime);

		Quaternion newLook = Quaternion.FromToRotation(Vector3.forward, walk);
		Quaternion oldLook = transform.rotation;
		
		// Turns toward the walk direction by 5% per frame, so facing changes gradually.
		transform.rotation = Quaternion.Slerp(oldLook, newLook, 0.05f);
	}

	public void Explode() {
		FLSystem.GetInstance().ExploderReachedDoor(transform.position);
		state = EnemyState.DEAD;
		Destroy(gameObject);
	}

	/// <summary>
	/// Hides the weapon and removes the controller so the enemy stops moving, then fades out with
	/// its current skin.
	/// </summary>
	public void Vanish() {
		weapon.SetShowWeapon(false);
		Destroy(GetComponent(typeof(CharacterController)));
		Material mat = skinnedMeshRenderer.material;
		FadeOutAndDestroy(mat.mainTexture);
	}
	
	public void Update () {
		FLSystem flSystem = FLSystem.GetInstance();
		if (!flSystem) return;

		//if the player died, stop all enemies
		if (flSystem.GetEndSequenceMode() != FLSystem.ESM_INGAME) {
			//player is dead FULLSTOP!
			SetWalkSpeed(0);
		}else{
			if (state == EnemyState.PATHEVAL) {
				UpdatePathEvaluator();
			}else if (state == EnemyState.ATTACK) {
				UpdateAttackState();
			}else if (state == EnemyState.SHOOTDOOR) {
				UpdateShootDoor();
			}else if (state == EnemyState.DYING) {
				// The dying animation must set its trigger before the body fades, and it fades
				// using the most damaged skin.
				if (animator.IsDeadTriggerSet()) {
					state = EnemyState.DEAD;
					FadeOutAndDestroy(skinDiffuse3);
				}
			}
			UpdateMove();
		}
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.DrawRay(transform.position, new Vector3(walkDirection.x, 0, walkDirection.y));
	}

	public void SetWalkVector(Vector2 dir) {
		// The animator receives the walk direction relative to the enemy's facing, while
		// walkDirection stays in world space for UpdateMove.
		Vector3 relative = transform.InverseTransformDirection(new Vector3(dir.x, 0, dir.y));
		animator.SetLocalDirection(new Vector2(relative.x, relative.z));
		walkDirection = dir;
	}
	public void SetWalkSpeed(float speed) {
		animator.SetSpeed(speed);
		walkSpeed = speed;
	}
	
	public bool IsGrounded() {
		// Tests the CollidedBelow bit of the flags from the last CharacterController.Move.
		return (((int) collisionFlags) & (int) CollisionFlags.CollidedBelow) != 0;
	}
	
	/// <summary>
	/// This is the only place that assigns pathEval; until it is called, the PATHEVAL state does
	/// nothing.
	/// </summary>
	public PathEvaluator CreatePathEvaluator(WavePath wavePathScript) {
		pathEval = new PathEvaluator(gameObject, this, wavePathScript);
		return pathEval;
	}

	/// <summary>
	/// Truncates toward zero, so 0.9 HP reads as 0.
	/// </summary>
	public int GetHP() { return (int) hitPoints; }
	public int GetMaxHP() { return (int) maxHP; }

	public void SetShootDoorMode() {
		state = EnemyState.SHOOTDOOR;
		// Clearing alerted makes the door mode begin by scanning for the player before it shoots
		// at the door.
		alerted = false;
	}

	public string GetInfo() {
		// Builds a one-line debug string: type, HP, alert and fire flags, state, speeds, plus path
		// info or shot timing for the active state.
		return enemyType + ": " + hitPoints + "/" + maxHP + "|A" + (alerted ? 1 : 0) 
			+ "|F" + (CanFire() ? 1 : 0) + "|" + state + "|W: "+walkSpeed + "|R:" + runSpeed
			+ (state == EnemyState.PATHEVAL ? " patheval: " + (pathEval == null ? "null" : pathEval.GetInfo() ) : 
				state == EnemyState.ATTACK ? " nextShot: " + nextShootTimer + "T: " + Time.time : 
					state == EnemyState.SHOOTDOOR ? " nextShot: " + nextShootTimer + "T: " + Time.time : "");
	}
}

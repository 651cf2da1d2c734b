/*
 * Drives a third-person player each frame: mouse look, input-driven movement through a
 * CharacterController, jumping with its own gravity, camera placement for zoom, weapon switching
 * and firing by raycast from the camera, health regeneration and damage, and pickups met on
 * collision. Awake caches the main camera and the animation and weapon components, and Start then
 * initializes weapons before handing their animation names and the current weapon to the animator
 * and HUD. Update runs look, movement, zoom and weapons only while controllable, then always
 * applies jump and gravity and moves the controller, whose collision flags decide IsGrounded on
 * the next frame. errorAccum is shared spread state: shots raise it, each frame lowers it and
 * weapon switches clear it, and it widens both the bullet rays and the crosshair.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable()]
[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("Third Person Player/Third Person Controller")]

[ExternalAttribute()]
public class ThirdPersonController : MonoBehaviour {
	public float normalRunSpeed  = 10f;
	/// <summary>
	/// Used instead of normalRunSpeed while zoomed, scaled by input strength capped at 1.
	/// </summary>
	public float zoomedRunSpeed = 5f;
	/// <summary>
	/// Raw horizontal mouse delta above which a grounded, nearly still player plays a turn-in-place
	/// animation.
	/// </summary>
	public float stepOnRotationMargin = 0.4f;
	public float maxHP = 100f;
	/// <summary>
	/// Set to maxHP in Awake, regenerated toward maxHP in Update and floored at 0 by ApplyDamage.
	/// </summary>
	private float hitPoints;
	/// <summary>
	/// Time.time before which a new jump is refused; set to now plus jumpTimeout on takeoff.
	/// </summary>
	private float lastJumpTimer = 0f;
	public float jumpTimeout = 0.5f;
	/// <summary>
	/// A grounded frame whose vertical speed is still below this counts as a hard landing with its
	/// own animation and sound.
	/// </summary>
	public float landVelocityThreshold = -5f;
	/// <summary>
	/// Radio markers closer than this along the view are pushed out to this distance.
	/// </summary>
	public float radioIndicatorMinimumDistance = 15f;
	/// <summary>
	/// These three pairs multiply the player's settings sensitivity: normal, zoomed, and zoomed
	/// with the Sniper.
	/// </summary>
	public Vector2 mouseSensitivity = new Vector2 (6, 6);
	public Vector2 zoomedMouseSensitivity = new Vector2 (2, 2);
	public Vector2 zoomedSniperMouseSensitivity = new Vector2 (1, 1);
	/// <summary>
	/// Clamp on accumulated camera pitch, in degrees.
	/// </summary>
	public float mouseMinimumY = -20f;
	public float mouseMaximumY = 20f;

	public Texture skinDiffuse0;
	public Texture skinDiffuse1;
	public Texture skinDiffuse2;
	public Texture skinDiffuse3;
	/// <summary>
	/// Starts at 0, the texture shown above 75% health, so no swap happens until health drops.
	/// </summary>
	private int skinDiffuseIndex = 0;
	private Texture[] skinDiffuseTextures;
	private SkinnedMeshRenderer skinnedMeshRenderer;
	
	/// <summary>
	/// Extra bullet spread from recent shots, kept between 0 and the global maximum.
	/// </summary>
	private float errorAccum = 0.0f;
	
	// The current move direction in x-z
	private Vector3 moveDirection = Vector3.zero;
	// The world-space speed
	private Vector3 worldSpeed = Vector3.zero;
	// The current x-z move speed
	private float moveSpeed = 0.0f;
	// The last collision flags returned from controller.Move
	private CollisionFlags collisionFlags; 
	/// <summary>
	/// Set on takeoff and cleared on the next grounded frame, so the stand animation is requested
	/// only once after a jump.
	/// </summary>
	private bool jumping = false;
	private bool isControllable = true;
	private bool isInvincible = false;

	private ThirdPersonPlayerAnimation animator;
	private PlayerWeaponSystem weaponSystem;
	private bool zoomedCamera = false;

	// player camera
	private Camera playerCamera;
	/// <summary>
	/// Accumulated pitch in degrees, applied to the camera only while yaw turns the whole body.
	/// </summary>
	private float cameraRotationY = 0.0f;

	public float aimRotationFactor = 1.0f;

	/// <summary>
	/// Each pellet is its own ray limited to shotgunRange, and shotgunError replaces errorAccum
	/// before the pellets fire.
	/// </summary>
	public int numShotgunPellets = 5;
	public int shotgunRange = 50;
	public float shotgunError = 0.1f;
	
	/// <summary>
	/// Camera local positions for each weapon group and zoom state, chosen in SetZoomedCamera.
	/// </summary>
	public Vector3 cameraRPGZoomPosition = new Vector3(1.2f, 2.3f, -1.8f);
	public Vector3 cameraRPGNormalPosition = new Vector3(1.5f, 3.0f, -7.0f);
	public Vector3 cameraSniperZoomPosition = new Vector3(1.2f, 2.3f, -1.8f);
	public Vector3 cameraSniperNormalPosition = new Vector3(1.5f, 3.0f, -7.0f);
	public Vector3 cameraZoomPosition = new Vector3(1.2f, 2.3f, -1.8f);
	public Vector3 cameraNormalPosition = new Vector3(1.5f, 3.0f, -7.0f);

	public float cameraNormalFOV = 45f;
	/// <summary>
	/// Used only when zoomed with the Sniper; every other case gets cameraNormalFOV.
	/// </summary>
	public float cameraZoomedSniperFOV = 12f;

	/// <summary>
	/// Time.time until which another scream is held back, so screams do not overlap.
	/// </summary>
	float screamTimer = 0f;
	/// <summary>
	/// Throws early if the camera, animation or weapon components or any skin texture are missing,
	/// so later methods can use them without checks.
	/// </summary>
	public void Awake (){
		GameObject go = GameObject.FindWithTag("MainCamera");
		if (!go || !go.camera )
			throw new Exception("Couldn't find MainCamera");

		playerCamera = go.camera;

		animator = (ThirdPersonPlayerAnimation)GetComponent( typeof(ThirdPersonPlayerAnimation) );
		if(!animator)
			throw new Exception("Couldn't find ThirdPersonPlayerAnimation script");
		
		weaponSystem = (PlayerWeaponSystem)GetComponent( typeof(PlayerWeaponSystem) );
		if(!weaponSystem)
			throw new Exception("Couldn't find PlayerWeaponSystem script");

		if( !skinDiffuse0 || !skinDiffuse1 || !skinDiffuse2 || !skinDiffuse3 )
			throw new Exception("Please assign all skin diffuse maps");

		skinDiffuseTextures = new Texture[]{ skinDiffuse0, skinDiffuse1, skinDiffuse2, skinDiffuse3 };
		
		animator.SetAnimationNode( transform.Find("PlayerCharacterFBX") );
		animator.SetAimRotationTransform( transform.Find("PlayerCharacterFBX/PlayerArmature/master/spinebase/spine.top") ) ;

		// Used by ValidateDiffuseTexture to swap skin textures as health changes.
		skinnedMeshRenderer = (SkinnedMeshRenderer)GetComponentInChildren( typeof(SkinnedMeshRenderer) );
		hitPoints = maxHP;
	}
	
	/// <summary>
	/// The order matters: weapons must be initialized before their animation names and the current
	/// weapon are read, and SetZoomedCamera(false) runs last so camera position and FOV match the
	/// starting weapon.
	/// </summary>
	public void  Start (){
		if(rigidbody)
			rigidbody.freezeRotation = true;

		weaponSystem.InitWeapons();
		
		string[] weaponAnimationNames = GetWeaponAnimationNames( weaponSystem.GetWeapons(),
				weaponSystem.GetModelWeaponDescriptors() );
		animator.SetWeaponAnimationNames( weaponAnimationNames, true );
				
		Weapon currentWeapon = weaponSystem.GetCurrentWeapon();
		animator.SetCurrentWeapon( currentWeapon );

		FLHUD.GetInstance().SetWeapon( currentWeapon );

		// Movement starts facing the player's own forward until input overwrites it.
		moveDirection = transform.TransformDirection(Vector3.forward);
				
		if( FLSystem.GetInstance().playerInvincibleMode )
			SetInvincible(true);
		
		SetZoomedCamera(false);
	}

	public void SetShowPlayer( bool toggle ){
		Utils.setRender( transform, toggle );
	}
	
	/// <summary>
	/// Returns a hit with distance -1 on a miss, which every caller checks. The ray starts on the
	/// view line as far from the camera as the player is, so objects between camera and player are
	/// skipped, and the unit forward vector is jittered by a random point in a sphere of radius
	/// base error plus errorAccum, so 0.02 plus 0.05 tilts it by up to 0.07.
	/// </summary>
	RaycastHit FireBulletRay( float range ){
		Vector3 offset = playerCamera.transform.position;
		Vector3 direction = playerCamera.transform.forward;
		
		offset += direction * (transform.position - offset).magnitude;
		
		RaycastHit hit = new RaycastHit();
		
		direction += UnityEngine.Random.insideUnitSphere * (GetErrorBase() + errorAccum);
	
		// Layers 11 and 2 are removed from the mask; layer 2 is Unity's built-in Ignore Raycast
		// layer.
		int layerMask = (1 << 11)|(1 << 2);
		layerMask = ~layerMask;
		if( !Physics.Raycast( offset, direction, out hit, range, layerMask ) )
			hit.distance = -1f;
		return hit;
	}
	
	/// <summary>
	/// Returns the weapon current after the call: the new one if it was found, differs and
	/// switching is allowed, otherwise the old one.
	/// </summary>
	public Weapon SwitchToWeapon( string weaponName ){
		Weapon oldWeapon = weaponSystem.GetCurrentWeapon();
		
		if( weaponSystem.IsWeaponSwitchAllowed() ){
			Weapon selectedWeapon = weaponSystem.FindWeapon(weaponName);
			if( selectedWeapon!=null && oldWeapon!=selectedWeapon ){
				weaponSystem.SelectWeapon( selectedWeapon );
          		UpdateWeaponSelection();
				oldWeapon = selectedWeapon;
			}
		}
		return oldWeapon;
	}
	
	public Weapon SwitchToWeaponType( int weaponType ){
		Weapon oldWeapon = weaponSystem.GetCurrentWeapon();
		
		if( weaponSystem.IsWeaponSwitchAllowed() ){
			Weapon selectedWeapon = weaponSystem.FindWeaponByType( weaponType );
			if( selectedWeapon!=null && oldWeapon!=selectedWeapon ){
				weaponSystem.SelectWeapon( selectedWeapon );
          		UpdateWeaponSelection();
				oldWeapon = selectedWeapon;
			}
		}
		return oldWeapon;
	}
	
	/// <summary>
	/// Steps types upward, wrapping from WT_SPECIAL to 0, until a type has a weapon; since the
	/// current weapon's type is reached again after a full cycle, the loop ends there at the
	/// latest.
	/// </summary>
	void SwitchToNextWeaponType(  ){
		
		Weapon currentWeapon = weaponSystem.GetCurrentWeapon();

		int nextWeaponType = currentWeapon.weaponDef.type;
		
		Weapon nextWeapon = null;
		while( nextWeapon == null ){
			nextWeaponType = (nextWeaponType+1) % (GameplaySettings.WT_SPECIAL+1);
			nextWeapon = weaponSystem.FindWeaponByType(nextWeaponType);
		}
		
		SwitchToWeaponType( nextWeaponType );
	}
	
	/// <summary>
	/// The same search downward, wrapping from WT_PRIMARY to WT_SPECIAL.
	/// </summary>
	void SwitchToPreviousWeaponType(  ){
		Weapon currentWeapon = weaponSystem.GetCurrentWeapon();

		int nextWeaponType = currentWeapon.weaponDef.type;
		
		Weapon nextWeapon = null;
		while( nextWeapon == null ){
			if(nextWeaponType==GameplaySettings.WT_PRIMARY)
				nextWeaponType = GameplaySettings.WT_SPECIAL;
			else
				nextWeaponType = (nextWeaponType-1);
			
			nextWeapon = weaponSystem.FindWeaponByType(nextWeaponType);
		}
		
		SwitchToWeaponType( nextWeaponType );
	}
	
	/// <summary>
	/// Clears spread so a new weapon starts accurate, then reapplies the current zoom state so
	/// camera position and FOV fit the new weapon.
	/// </summary>
	void  UpdateWeaponSelection (){
		
		errorAccum = 0.0f;

		Weapon weapon = weaponSystem.GetCurrentWeapon();
		Sounds.PlayerPlay( weapon.GetModelDesc().equipSound );
		
		animator.SetCurrentWeapon( weapon );
		
		FLHUD.GetInstance().SetWeapon( weapon );
		
		SetZoomedCamera( zoomedCamera );
	}

	/// <summary>
	/// Called from Update only while controllable; handles switching, radio targeting, crosshair
	/// size, spread decay and the effects of whatever state weapon.Update returns this frame.
	/// </summary>
	public void UpdateWeapons(){
		FLSystem sys=FLSystem.GetInstance();
		if(!sys) return;

		if( Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Ampersand) )
			SwitchToWeaponType( GameplaySettings.WT_PRIMARY );
		else if( Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.World0) )
			SwitchToWeaponType( GameplaySettings.WT_SECONDARY );
		else if( Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.DoubleQuote) )
			SwitchToWeaponType( GameplaySettings.WT_SPECIAL );
		
		// Scroll-wheel cycling is read only on the Steam platform.
		if( Persistent.GetPlatform().IsSteam() ){
			float scroll = Input.GetAxis("Change Weapon");
			if(scroll>0f)
				SwitchToNextWeaponType();
			else if(scroll<0f)
				SwitchToPreviousWeaponType();
		}
		
		Radio radio = null;
		Weapon weapon = weaponSystem.GetCurrentWeapon();
		string weaponName = weapon.GetName();
		
		// Radio marker placement on ground layer 8: a view hit farther than the minimum is used
		// directly; a nearer one is replaced by a point that distance ahead along the view,
		// dropped onto the ground by a vertical ray from y = 1000. With a minimum of 15 and a hit
		// at 8, the marker lands under the point 15 units along the view.
		if( weaponName=="Radio" ){
			radio = (Radio)weapon;
			
			RaycastHit groundHit = new RaycastHit();
						
			int groundLayerMask = (1 << 8);
			if(Physics.Raycast( playerCamera.transform.position, playerCamera.transform.forward,
				out groundHit, Mathf.Infinity, groundLayerMask )){
				if( groundHit.distance> radioIndicatorMinimumDistance){
					radio.radioTarget.position = groundHit.point;
					radio.radioTarget.rotation = Quaternion.LookRotation(
							playerCamera.transform.position-groundHit.point );
				} else {
					
					Vector3 dropStart = playerCamera.transform.position;
				
					dropStart += radioIndicatorMinimumDistance * 
						(playerCamera.transform.forward.normalized);
					
					dropStart.y = 1000f;
					RaycastHit dropHit = new RaycastHit();		
					if(Physics.Raycast( dropStart, new Vector3(0,-1,0),
						out dropHit, Mathf.Infinity, groundLayerMask )){
						radio.radioTarget.position = dropHit.point;
						radio.radioTarget.rotation = Quaternion.LookRotation(
							playerCamera.transform.position-dropHit.point );
					}
				}	
			}
		}
		
		GlobalSettings globals = GameplaySettings.GetGlobals();
	
		
		// Crosshair size as current spread over the largest possible spread; with base 0.02, accum
		// 0 and max accum 0.08 it is 0.2.
		float factor = (GetErrorBase() + errorAccum) / 
				(globals.GetMaxErrorAccum() + globals.GetNormalErrorBase()) ;
	
		FLHUD.GetInstance().SetCrossHairFactor( factor );
			
		// Spread decays linearly per second and never goes below 0.
		errorAccum = Mathf.Max( 0, errorAccum - globals.GetPlayerErrorDecreasePerSecond() * Time.deltaTime );
		
		// Apply weapon behavior
		WeaponState weaponState = weapon.Update();
		
		if( weaponState==WeaponState.SHOOT || weaponState==WeaponState.SHOOTLEFT ){
			// an actual shot
			if( weapon.name=="DualPistol" || weapon.name=="DualMAC10" )
				if( weaponState==WeaponState.SHOOT )
					weapon = ((DualWeapon)weapon).rightWeapon;
			
			// re-use the animation of the main camera
			Animation cameraAnimation = Camera.main.animation;
			// The stronger sniper shake is used only while zoomed, and a clip is played only if
			// the camera's animation has it.
			if(cameraAnimation)
				if( weaponName=="Sniper" && zoomedCamera ){
					if(cameraAnimation["CamShakeSniper"])
						cameraAnimation.Play("CamShakeSniper");
				}else if(cameraAnimation["CamShake"])
					cameraAnimation.Play("CamShake");
			
			// The minigun's blast sound loops, and the Famas plays its sound only on the first
			// bullet of a burst.
			if( weaponName=="Minigun" )
				Sounds.PlayerPlayLooped( weapon.GetModelDesc().blastSounds[0] );
			else if( weaponName=="Famas" ){
				int burstBullet = ((Burst3Weapon)weapon).currentBurstBullet;
				if(burstBullet==0)
					Sounds.PlayerPlay( weapon.GetModelDesc().blastSounds );
			}else
				Sounds.PlayerPlay( weapon.GetModelDesc().blastSounds );
			
			animator.Shoot();
			
			if( weaponName=="Radio" )
				((Radio)weapon).radioTarget.animation.Play();
			else if( weaponName=="Shotgun" )
				((Shotgun)weapon).reloader.animation.Play();

			weapon.InstantiateBlastObject();
			
			Transform emitterNode = weapon.emitterNode;
			
			if(emitterNode){			
				int shellType = FLSystem.SHELL_NORMAL;
				if( weapon.name=="Shotgun" )
					shellType = FLSystem.SHELL_SHOTGUN;
				
				FLSystem.GetInstance().EmitShell( shellType, emitterNode );
			}
			
			RaycastHit hit = new RaycastHit();
			
			// The rocket starts at the nozzle but aims at whatever the camera ray hits, so it
			// converges on the crosshair; on a miss it flies along the camera's forward.
			if(weaponName == "RPG"){		
				Vector3 rpgStart = weapon.nozzleNode.position;
				Vector3 rpgDir;
				
				hit = FireBulletRay( Mathf.Infinity );
				
				if( hit.distance<0 ){
					rpgDir = playerCamera.transform.forward;
				}else{
					rpgDir = hit.point -rpgStart;
				}
				
				FLSystem.GetInstance().SpawnRocket( rpgStart, rpgDir );
			}else if(weaponName == "Radio"){
				FLSystem.GetInstance().CallAirSupport( ((Radio)weapon).radioTarget );
			} else {

				if( weapon.name=="Shotgun" ){
					// Setting rather than adding makes every pellet's spread base error plus
					// shotgunError, whatever was accumulated before.
					errorAccum = shotgunError;
					// shotgun supports error
					for( int i=0; i<numShotgunPellets; ++i ){
						hit = FireBulletRay( shotgunRange );
						
						if(hit.distance>=0)
							FLSystem.GetInstance().HandleBulletImpact(hit.point, hit.collider, weapon );
					}
				}else{
					float range = Mathf.Infinity;
					hit=FireBulletRay(range);
					
					if(hit.distance>=0)
						FLSystem.GetInstance().HandleBulletImpact( hit.point,hit.collider, weapon );
				}
				// Only bullet weapons add spread here; RPG and Radio shots leave errorAccum
				// unchanged.
				errorAccum = Mathf.Min( globals.GetMaxErrorAccum(), errorAccum + weapon.errorPerShot );
			}
			
			// play reloading
		}else if(weaponState == WeaponState.RELOAD){
			animator.Reload();
			
			Sounds.PlayerPlay( weapon.GetModelDesc().reloadSound );
			
			// The RPG flap closes now and reopens later through a coroutine, while dual weapons
			// eject their clips in one.
			if(weapon.name=="RPG"){
				RPG rpg = (RPG)weapon;
				rpg.FlapIn();
				StartCoroutine( rpg.FlapOutLater() );
			}
			
			if(weapon.name=="DualPistol" || weapon.name=="DualMAC10")
				StartCoroutine( ((DualWeapon)weapon).EjectClips() );
			
		}else if(weaponState == WeaponState.EMPTY){
			Sounds.PlayerPlay( weapon.GetModelDesc().emptySound );
		}else if( weaponState == WeaponState.START ){
			// The spin-up sound is offset by the current nozzle speed and the spin-down by one
			// minus it.
			if( weaponName=="Minigun" ){
				Sounds.PlayerPlay( GameSounds.instance.minigunStart );
				float nozzleSpeed = ((Minigun)weapon).nozzleSpeed;
				Sounds.PlayerSetPlayOffset( nozzleSpeed );
			}
		}else if( weaponState == WeaponState.STOP ){
			Sounds.PlayerPlay( GameSounds.instance.minigunStop );
			float nozzleSpeed = ((Minigun)weapon).nozzleSpeed;
			Sounds.PlayerSetPlayOffset(  1-nozzleSpeed );
		}
	}

	/// <summary>
	/// Stores the zoom flag and places the camera from the RPG, Sniper or default position pair;
	/// only a zoomed Sniper narrows the FOV, every other case restores cameraNormalFOV.
	/// </summary>
	public void SetZoomedCamera( bool toggle ){
		zoomedCamera = toggle;

		string weaponName = weaponSystem.GetCurrentWeapon().GetName();
		
		Transform t = playerCamera.transform;
		bool useSniperFOV = false;
		
		if( weaponName=="RPG" ){
			if(zoomedCamera)
				t.localPosition = cameraRPGZoomPosition;
			else
				t.localPosition = cameraRPGNormalPosition;
		} else if( weaponName=="Sniper" ){
			if(zoomedCamera){
				t.localPosition = cameraSniperZoomPosition;
				useSniperFOV=true;
			}else
				t.localPosition = cameraSniperNormalPosition;
		}else {
			if(zoomedCamera)
				t.localPosition = cameraZoomPosition;
			else
				t.localPosition = cameraNormalPosition;
		}
		
		if(useSniperFOV)
			playerCamera.fov = cameraZoomedSniperFOV;
		else
			playerCamera.fov = cameraNormalFOV;
	}
	
	/// <summary>
	/// Each zoom button press flips the zoom state.
	/// </summary>
	public void  UpdateZoomCamera (){
		if( Utils.ZoomButtonDown() ){
			SetZoomedCamera( !zoomedCamera );
		}
	}

	public bool IsZoomedCamera(){
		return zoomedCamera;
	}
	
	/// <summary>
	/// Does nothing unless the cursor is locked. Yaw rotates the player body while pitch is
	/// accumulated, clamped and applied to the camera alone; a raw Y of 2 with settings sensitivity
	/// 1 unzoomed gives 12 degrees, held at the 20 degree limit.
	/// </summary>
	public void  UpdateRotation (){
		
		if( !Screen.lockCursor )
			return;
		
		Settings settings = Persistent.GetInstance().settings;
		
		float xRot = Input.GetAxisRaw("Mouse X");
		float xRotChange = xRot * settings.mouseSensX;
		
		float yRot = Input.GetAxisRaw("Mouse Y");
		float yRotChange = yRot * settings.mouseSensY;
		
		if( settings.mouseInvertedY )
			yRotChange *= -1;
		
		if(zoomedCamera){
			string weaponName = weaponSystem.GetCurrentWeapon().GetName();
			if( weaponName=="Sniper" ){
				xRotChange *= zoomedSniperMouseSensitivity.x;
				yRotChange *= zoomedSniperMouseSensitivity.y;
			}else {
				xRotChange *= zoomedMouseSensitivity.x;
				yRotChange *= zoomedMouseSensitivity.y;
			}
		}else{
			xRotChange *= mouseSensitivity.x;
			yRotChange *= mouseSensitivity.y;	
		}

		Quaternion playerRotation = Quaternion.AngleAxis( xRotChange, Vector3.up );
		transform.localRotation *= playerRotation;
		
		cameraRotationY = Mathf.Clamp( cameraRotationY+yRotChange, mouseMinimumY, mouseMaximumY );
		Quaternion cameraRotation = Quaternion.AngleAxis( cameraRotationY, Vector3.left );
		playerCamera.transform.localRotation = cameraRotation;
		
		animator.SetAimRotation( aimRotationFactor * cameraRotationY );

		// The turn animation and foot sound fire only if the animator accepts the mode and no
		// player sound is already playing.
		if( Mathf.Abs(xRot) > stepOnRotationMargin && IsGrounded() && GetSpeed()<0.1f )
			if(animator.SetMode( (xRot<0)? ThirdPersonPlayerAnimation.PRIO_TURNLEFT : ThirdPersonPlayerAnimation.PRIO_TURNRIGHT, true )){
				if( !Sounds.PlayerIsPlaying() )
					Sounds.PlayerPlay( GameSounds.instance.turnFeet );
			}
				
	}
	
	/// <summary>
	/// Direction is built in the player's local frame and normalized, while speed uses the input
	/// magnitude capped at 1, so a diagonal of 1.41 moves no faster than a straight 1.
	/// </summary>
	public void  UpdateSmoothedMovementDirection (){
		
		bool grounded = IsGrounded();
		
		Vector3 forward = transform.forward.normalized;
		Vector3 right = transform.right.normalized;
		
		// Target direction relative to the transform
		float v = Input.GetAxisRaw ("Vertical");
		float h = Input.GetAxisRaw ("Horizontal");
		
		Vector3 targetDirection =  ( h * right ) + ( v * forward );
		moveDirection = targetDirection.normalized;

		float sp =  Mathf.Min( 1f, targetDirection.magnitude );
		moveSpeed = sp * ((!zoomedCamera)? normalRunSpeed : zoomedRunSpeed );

		// The animator gets the raw input direction normalized, and a zero vector when there is no
		// input.
		Vector2 dir = new Vector2(h,v);

		float len = dir.magnitude;
		if (len > 0)
			dir /= len;
		
		animator.SetLocalDirection( dir );
		animator.SetSpeed( sp );
	}
	
	/// <summary>
	/// A jump needs ground, an expired timeout, control and a fresh button press. On other grounded
	/// frames vertical speed is reset to -1 so the next Move still pushes into the ground and keeps
	/// CollidedBelow set; in the air gravity is integrated each frame.
	/// </summary>
	public void  UpdateJumpingAndGravity (){
		bool grounded = IsGrounded();
		
		// handle gravity, jumping and animations	

		if (grounded) {
			
			if(lastJumpTimer<Time.time && isControllable && Input.GetButtonDown("Jump")) {
				// Jump
				// - Only when pressing the button down
				// - With a timeout so you can press the button slightly before landing		
				worldSpeed.y = FLSystem.playerJumpSpeed;
			
				lastJumpTimer = Time.time + jumpTimeout;
				
				animator.SetMode( ThirdPersonPlayerAnimation.PRIO_JUMP, false );
				jumping=true;
				Sounds.PlayerPlay( GameSounds.instance.jump );
			} else {
				
				// worldSpeed.y still holds the last airborne speed here, which is what the landing
				// check measures.
				if( worldSpeed.y < landVelocityThreshold ){
					animator.SetMode( ThirdPersonPlayerAnimation.PRIO_LAND, false );
					Sounds.PlayerPlay( GameSounds.instance.land );
				}else if(jumping)
					animator.SetMode( ThirdPersonPlayerAnimation.PRIO_STAND, true );
				
				jumping = false;
				worldSpeed.y = -1;
			}	
		} else {
			worldSpeed.y = worldSpeed.y + FLSystem.playerGravity * Time.deltaTime;
		}
	}
	
	// Main update fn
	public void  Update (){
		
		hitPoints = Mathf.Min( maxHP, hitPoints+Time.deltaTime*GameplaySettings.GetGlobals().GetRegenerateHPPerSecond() );
		ValidateDiffuseTexture();
		
		if (isControllable && Time.time>0.5f) {
			UpdateRotation();
			UpdateSmoothedMovementDirection();
			UpdateZoomCamera();

			UpdateWeapons();
			
				
		} else {
			moveSpeed = 0.0f;
			animator.SetSpeed( 0f );
		}
		
		UpdateJumpingAndGravity();
		
		// Moving
		Vector3 speed = moveDirection * moveSpeed ;
		speed += worldSpeed;
		
		// RequireComponent guarantees the controller exists.
		CharacterController controller = (CharacterController)GetComponent(typeof(CharacterController));
		collisionFlags = controller.Move( Time.deltaTime*speed );
	}
	
	/// <summary>
	/// Any object tagged Pickup is destroyed on contact, including one without a PickupScript. Ammo
	/// goes to each weapon in the payload by id, and ids with no weapon are only logged.
	/// </summary>
	public void OnControllerColliderHit( ControllerColliderHit hit ){
		
		GameObject go = hit.gameObject;
		if( go && go.tag=="Pickup" ){
			
			PickupScript ps = (PickupScript)go.GetComponent( typeof(PickupScript) );
			
			if(ps)
				if( ps.pickupType==PickupType.Ammo ){
					
					AmmoTuple[] ammoPayload = ps.GetAmmoPayload();
					
					foreach(AmmoTuple t in ammoPayload){
						Weapon weapon = weaponSystem.FindWeapon( t.weaponId );
						if( weapon!=null ){
							weapon.AddAmmo( t.ammoCount );
							
							Persistent.GetNWC().ParseEvent("event;pickup;"+t.weaponId+";"+t.ammoCount);
						}else{
							Debug.Log("Couldn't add "+t.ammoCount+" ammo for weapon "+t.weaponId );
						}
					}
					
					Sounds.PlayerPlayOneShot( GameSounds.instance.pickupAmmoCrate );
					
				}else if( ps.pickupType==PickupType.Repair ){
					FLSystem.GetInstance().RepairTownHallDoor();
					Sounds.PlayerPlayOneShot( GameSounds.instance.pickupToolBox );
				}
			
			Destroy(go);
		}
	}
	
	public float GetSpeed (){
		return moveSpeed;
	}

	/// <summary>
	/// Reflects the last Move call, so it lags one frame behind the current position.
	/// </summary>
	public bool IsGrounded (){
		return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
	}
	
	public Vector3 GetDirection (){
		return moveDirection;
	}
	
	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor.
	/// </summary>
	public void Reset (){
		gameObject.tag = "Player";
	}
	
	public float GetHitPoints(){
		return hitPoints;
	}
	
	public float GetMaxHitPoints(){
		return maxHP;
	}
	
	public bool IsAlive(){
		return hitPoints>0;
	}
	
	/// <summary>
	/// Maps health to four skin textures and swaps only on change. With maxHP 100: health 100 gives
	/// (399/100)=3, so texture 0; 50 gives 1, so texture 2; 25 gives 0, so texture 3; 0 gives 0
	/// too, so texture 3.
	/// </summary>
	public void ValidateDiffuseTexture(){
		int index = (int)((4*hitPoints-1)/maxHP);

		index = Mathf.Clamp(3-index,0,3);
		
		if( index!=skinDiffuseIndex ){
			skinnedMeshRenderer.material.mainTexture = skinDiffuseTextures[index];
			skinDiffuseIndex=index;
		}
	}
	
	/// <summary>
	/// A random scream plays unless one is still sounding; meanwhile hits play a blood splatter
	/// instead.
	/// </summary>
	private void PlayHitSound(){
		
		if( Time.time>screamTimer ){
			
			SoundDesc[] screams = GameSounds.instance.playerScreams;
			int screamIndex = UnityEngine.Random.Range( 0, screams.Length );
		
			Sounds.PlayerPlayOneShot( screams[ screamIndex ] );
			screamTimer = Time.time + screams[screamIndex].clip.length;
		}else
			Sounds.PlayerPlayOneShot( GameSounds.instance.bloodSplatterB );
	}
	
	/// <summary>
	/// Ignored when dead or invincible. The skin check runs before health drops, so the new texture
	/// appears on the next Update. Reaching 0 starts the lost end sequence and death animation;
	/// otherwise a grounded player reacts to the hit position in local space.
	/// </summary>
	public void ApplyDamage( Vector3 posWS, int damage ){
		
		if(!IsAlive() || isInvincible )
			return;
		
		PlayHitSound();		
		ValidateDiffuseTexture();
		
		hitPoints = Mathf.Max(0, hitPoints-damage );
		
		if( hitPoints<=0 ){			
			FLSystem.GetInstance().SetEndSequenceMode( FLSystem.ESM_LOST );
			animator.SetMode( ThirdPersonPlayerAnimation.PRIO_DIE, false );
		}else{
						
			if(IsGrounded()){
				Vector3 localPos = transform.InverseTransformPoint( posWS );
				
				animator.Hit( localPos );
				
			}
		}
	}
	
	public void SetControllable( bool toggle ){
		isControllable = toggle;
	}

	public void SetInvincible( bool toggle ){
		isInvincible = toggle;
	}
		
	/// <summary>
	/// The base spread that errorAccum is added to, smaller or larger depending on zoom.
	/// </summary>
	public float GetErrorBase(){
		return (!zoomedCamera)
				? GameplaySettings.GetGlobals().GetNormalErrorBase()
				: GameplaySettings.GetGlobals().GetZoomedErrorBase();
	}
	
	public float GetErrorAccum(){
		return errorAccum;
	}
	
	public Camera GetCamera(){
		return playerCamera;
	}
	
	/// <summary>
	/// Leaving the world bounds hides the player, spawns an explosion and applies 1000 damage,
	/// which kills unless invincible or maxHP exceeds 1000.
	/// </summary>
	public void OnTriggerEnter( Collider other ){
		
		Transform t = other.transform;
		
		GameObject go = t.gameObject;
		if( go && go.tag=="WorldBounds" ){
			SetShowPlayer( false );
			FLSystem flsys = FLSystem.GetInstance();
			flsys.SpawnRPGExplosion( transform.position, transform.rotation );
			ApplyDamage( transform.position, 1000 );
			
		}
	}
	
	/// <summary>
	/// Parents the given camera to the player at the normal position with no rotation; playerCamera
	/// is not changed.
	/// </summary>
	public void AcquireCamera( Camera camera ){
		Transform cameraTransform = camera.transform;
		cameraTransform.parent = transform;
		cameraTransform.localPosition = cameraNormalPosition;
		cameraTransform.localRotation = Quaternion.identity;
	}
  	
    /// <summary>
    /// Names follow the order of weapons, and each descriptor whose name equals a weapon's name
    /// adds one entry, so a weapon with no match adds none and one with several matches adds
    /// several.
    /// </summary>
    public string[] GetWeaponAnimationNames( Weapon[] weapons, ModelWeaponDescriptor[] descs ){
    
    	UnityScript.Lang.Array retval = new UnityScript.Lang.Array();

    	foreach( Weapon w in weapons ){
    		string wName = w.GetName();
    		
    		for(int i=0;i<descs.Length;++i){
    			if( wName==descs[i].name ){
    				retval.Add( descs[i].animationName );
    			}
    		}

    	}
    	
    	return (string[]) retval.ToBuiltin( typeof(string) );
    }
}

/*
 * Drives a character's legacy Animation component with a priority state machine. SetAnimationNode
 * finds the clips, SetWeaponAnimationNames sets layers and wrap modes for each weapon prefix, and
 * Update picks one base clip each frame from the current mode, speed and direction. Base clip
 * names are the weapon prefix plus a suffix, so a current weapon must be set before Update runs.
 * Shoot, Reload and Hit lay additive clips on top through a separate priority slot. Footsteps fire
 * when a run clip passes set times, and LateUpdate overrides the aim bone's pitch after animation
 * has posed it.
 */
using UnityEngine;
using System;

[Serializable]
[AddComponentMenu("Third Person Player/Third Person Player Animation")]
public class ThirdPersonPlayerAnimation : MonoBehaviour {

/// <summary>
/// Base-mode priorities. SetMode without force only moves to a higher value, so a jump (4) is not
/// replaced by move (3) unless the call is forced.
/// </summary>
public static int PRIO_STAND = 0;
public static int PRIO_TURNLEFT = 1;
public static int PRIO_TURNRIGHT = 2;
public static int PRIO_MOVE = 3;
public static int PRIO_JUMP = 4;
public static int PRIO_LAND = 5;
public static int PRIO_DIE = 6;


/// <summary>
/// Additive overlay priorities. A new overlay replaces a running one only when the running one has
/// a strictly lower value.
/// </summary>
public static int PRIO_ADD_NONE = 0;
public static int PRIO_ADD_HIT = 1;
public static int PRIO_ADD_SHOOT = 2;
public static int PRIO_ADD_RELOAD = 3;

/// <summary>
/// Suffix of the base clip now playing, without the weapon prefix. Death clips are the exception
/// and are stored by full name. Null when no clip is playing.
/// </summary>
string currentBlendAnimation;
int currentBlendAnimationPrio = PRIO_STAND;

string currentAdditiveAnimation;
int currentAdditiveAnimationPrio = PRIO_ADD_NONE;

Vector2 localDirection = new Vector2(0,1);
float normSpeed = 0;
Weapon currentWeapon;
bool walkEnabled = true;
bool deadTrigger = false;
bool enableFootsteps = false;
bool isPlayer = false;

string[] weaponAnimationNames;
Animation animationRoot;
Transform armatureRoot;
int footstepIndex = 0;


/// <summary>
/// Must run before Start, which throws if this did not find the armature child or the Animation
/// component.
/// </summary>
public void SetAnimationNode(Transform animationNode)
{
    armatureRoot = animationNode.Find("PlayerArmature");
		animationRoot = animationNode.animation;
}

/// <summary>
/// Death clips are shared by all weapons and are played without a weapon prefix.
/// </summary>
static string[] dieNames = new string[] { "DiePullBackwards", "DieFallOnKnees", "DieFlyBackwards", "DieSpinRight" };


public void SetLocalDirection(Vector2 direction) { localDirection = direction; }
public void SetSpeed(float speed) { normSpeed = speed; }
/// <summary>
/// The old base clip is stopped first because its full name needs the outgoing weapon's prefix.
/// </summary>
public void SetCurrentWeapon(Weapon weapon)
{
    StopBlend();
    currentWeapon = weapon;
}


public bool IsDeadTriggerSet() { return deadTrigger; }
        

public void Start() {
		if (!animationRoot)
			throw new Exception("animationRoot not found!");
		if (!armatureRoot)
			throw new Exception("armatureRoot not found!");
    if (animationRoot.clip)
        throw new Exception("Please remove default clip from this node: " + Utils.GetPath(transform));
}
        
/// <summary>
/// Sets up every clip for each weapon prefix. Looping locomotion goes on layer 1, one-shot jump,
/// land and turns on layer 2, additive shoot and reload on layers 3 and 4, additive hits on 5 and
/// deaths on 6. Locomotion, shoot, hit and death clips must exist; the rest are optional.
/// </summary>
public void SetWeaponAnimationNames(string[] names, bool isPlayer)
{
    weaponAnimationNames = names;
    if (isPlayer)
    {
        this.isPlayer = isPlayer;
        enableFootsteps = true;
    }

    // Additive shoot and reload clips are limited to this spine bone and its children, so they
    // leave the legs to the locomotion clips.
    Transform spine = armatureRoot.Find("master/spinebase/spine.top");

    int weaponsLayer = 1;
    foreach (string baseName in weaponAnimationNames) {
        AnimationState anim;
        string mname;
        foreach(string suffix in new string[] { "_Stand", "_RunForward", "_RunBackward", "_StrafeLeft", "_StrafeRight" }) {
            mname = baseName + suffix;
            anim = animationRoot[mname];
            if (!anim)
                throw new Exception("Animation name: " + mname + " not found!");
            if (anim) {
                anim.layer = weaponsLayer;
                anim.wrapMode = WrapMode.Loop;
            }
        }
                        
        foreach (string suffix in new string[] { "_Jump", "_Land", "_TurnLeft", "_TurnRight" }) {
            mname = baseName + suffix;
            anim = animationRoot[mname];
            if (anim) {
								anim.layer = 2;
                // Jump holds its last frame until the mode changes. Land and turns stop at their
                // end, which is how Play detects that they finished.
                anim.wrapMode = (suffix == "_Jump") ? WrapMode.ClampForever : WrapMode.Once;
            }
        }

				mname = baseName + "_Shoot";
				anim = animationRoot[mname];
				if (!anim)
					throw new Exception("Animation Name: " + mname + " not found!");
        anim.layer = 3;
        anim.wrapMode = WrapMode.Once;
        anim.blendMode = AnimationBlendMode.Additive;
        anim.AddMixingTransform(spine);

        mname = baseName + "_Reload";
        anim = animationRoot[mname];
        if (anim) {
            anim.layer = 4;
            anim.wrapMode = WrapMode.Once;
            anim.blendMode = AnimationBlendMode.Additive;
            anim.AddMixingTransform(spine);
        }
    }
    
    // Keeps the layer-1 stand, run and strafe clips in step in normalized time, so cross-fades
    // between them keep the leg cycle's phase.
    animationRoot.SyncLayer(weaponsLayer);
                
    foreach(string mname in new string[] { "HitLeft", "HitRight", "HitBackLeft", "HitBackRight", "HitBackHead" }) {
        AnimationState anim = animationRoot[mname];
				if (!anim)
					throw new Exception("Animation Name: " + mname + " not found!");
        anim.layer = 5;
        anim.blendMode = AnimationBlendMode.Additive;
        anim.wrapMode = WrapMode.Once;
    }
        
    foreach(string mname in dieNames) {
        AnimationState anim = animationRoot[mname];
				if (!anim)
					throw new Exception("Animation Name: " + mname + " not found!");
        anim.layer = 6;
        anim.wrapMode = WrapMode.ClampForever;
    }
        
    // Nothing plays until Update chooses a clip.
    animationRoot.Stop();
}

/// <summary>
/// Fires a footstep when this frame's advance passes timeLeft or timeRight, both measured in
/// seconds within the clip. Mathf.Repeat wraps the looped time, which keeps growing. For example,
/// time 0.18 plus a 0.033 frame gives 0.213, which passes 0.2 and plays one step.
/// </summary>
public void CheckFootsteps(string animationName, float timeLeft, float timeRight)
{
		if(enableFootsteps && currentBlendAnimationPrio == PRIO_MOVE) {
				AnimationState activeAnimation = animationRoot[currentWeapon.modelDesc.animationName + animationName];
				float time = Mathf.Repeat(activeAnimation.time, activeAnimation.length);
				float newTime = time + Time.deltaTime;
				if((time < timeLeft && newTime > timeLeft) || (time < timeRight && newTime > timeRight)) {
						PlayFootStep();
						FLSystem.GetInstance().EmitImpact(transform.position, FLSystem.EMIT_FOOTSTEPCLOUD);
				}
		}
}


void PlayFootStep()
{
	if(isPlayer)
	{
		Sounds.PlayerPlayOneShot(GameSounds.instance.playerFootsteps[footstepIndex]);
	}else{
		Sounds.PlayClipAtPoint(armatureRoot.position, GameSounds.instance.enemyFootsteps[footstepIndex]);
	}
	// Cycles through eight footstep clip indices.
	footstepIndex = (footstepIndex + 1) % 8;
}


/// <summary>
/// A normalized speed above 0.1 counts as moving.
/// </summary>
bool IsMoving() { return normSpeed > 0.1f; }

                
/// returns true when mode changed
public bool SetMode(int mode, bool force)
{
				// Reports whether mode differs from the current one even when the change is not
				// applied. From JUMP (4), an unforced SetMode(PRIO_MOVE) returns true yet stays in
				// JUMP.
				bool changed = (mode != currentBlendAnimationPrio);
        if (force || mode > currentBlendAnimationPrio)
            currentBlendAnimationPrio = mode;

				return changed;
}

        
void StopBlend() {
    if (currentBlendAnimation != null) {
        animationRoot.Stop(currentWeapon.modelDesc.animationName + currentBlendAnimation);
        currentBlendAnimation = null;
    }
}
        
/// <summary>
/// Starts a non-looping base clip and reports whether it is still running. It returns true when the
/// clip was just started or is still playing. It returns false once the clip has ended and clears
/// the current clip, so a later call starts it again.
/// </summary>
bool Play(string animation) {
    string wprefix = currentWeapon.modelDesc.animationName;
    if (currentBlendAnimation != animation) {
        if (currentBlendAnimation != null)
            animationRoot.Stop(wprefix + currentBlendAnimation);
								
				animationRoot.Play(wprefix + animation);
        currentBlendAnimation = animation;
        return true;
    }
    else if (!animationRoot.IsPlaying(wprefix + animation)) {
        currentBlendAnimation = null;
        return false;
    } else
        return true;
}


/// <summary>
/// Blends into a looping clip over 0.3 seconds and stops other clips on its layer. Repeated calls
/// with the same suffix do nothing.
/// </summary>
void CrossFade(string animation) {
    if (currentBlendAnimation != animation) {
        animationRoot.CrossFade(currentWeapon.modelDesc.animationName + animation, 0.3f, PlayMode.StopSameLayer);
        currentBlendAnimation = animation;
    }
}

        
/// <summary>
/// Advances the base-mode state machine once per frame. Each branch plays its clip and chooses the
/// next mode, usually with force so it can drop to a lower priority.
/// </summary>
public void Update() {
    if (currentWeapon == null)
        throw new Exception("Current weapon invalid");

    int mode = currentBlendAnimationPrio;
    if (mode == PRIO_STAND) {
            CrossFade("_Stand");
            if (IsMoving())
                SetMode(PRIO_MOVE, true);
    } else if (mode == PRIO_TURNLEFT) {
            if (IsMoving()) {
                StopBlend();
                SetMode(PRIO_MOVE, true);
            } else if (!Play("_TurnLeft"))
                SetMode(PRIO_STAND, true);
    } else if (mode == PRIO_TURNRIGHT) {
            if (IsMoving()) {
                StopBlend();
                SetMode(PRIO_MOVE, true);
            } else if (!Play("_TurnRight"))
                SetMode(PRIO_STAND, true);
    } else if (mode == PRIO_MOVE) {
            if (!IsMoving())
                SetMode(PRIO_STAND, true);
            else {
                // Picks a clip from the direction scaled by speed, with a 0.2 dead zone; forward
                // and backward take precedence over strafing. For example, direction (0.6, 0.8) at
                // speed 0.5 gives (0.3, 0.4), so RunForward plays. If both parts are inside the
                // dead zone, the previous clip keeps running.
                Vector2 localSpeed = localDirection * normSpeed;
                string lastAnimation = null;
                if (localSpeed.y > 0.20f) {
                    lastAnimation = "_RunForward";
                    CrossFade(lastAnimation);
                    CheckFootsteps(lastAnimation, 0.2f, 0.44f);
                } else if (localSpeed.y < -0.20f) {
                    lastAnimation = "_RunBackward";
                    CrossFade(lastAnimation);
                    CheckFootsteps(lastAnimation, 0.2f, 0.44f);
                } else if (localSpeed.x < -0.20f) {
                    lastAnimation = "_StrafeLeft";
                    CrossFade(lastAnimation);
                    // Strafe cycles step at 0.1 and 0.2 seconds instead of the run cycle's 0.2 and
                    // 0.44.
                    CheckFootsteps(lastAnimation, 0.1f, 0.2f);
                } else if (localSpeed.x > 0.20f) {
                    lastAnimation = "_StrafeRight";
                    CrossFade(lastAnimation);
                    CheckFootsteps(lastAnimation, 0.1f, 0.2f);
                }
            }
    } else if (mode == PRIO_JUMP) {
            // The character stays in jump mode until another caller sets a higher or forced mode;
            // meanwhile the clamped clip holds its last frame.
            Play("_Jump");
    } else if (mode == PRIO_LAND) {
            if (IsMoving()) {
                StopBlend();
                SetMode(PRIO_MOVE, true);
            }
            
            // Once the landing clip ends, falls back to moving or standing depending on the
            // current speed.
            if (!Play("_Land")) SetMode((IsMoving() ? PRIO_MOVE : PRIO_STAND), true);
    } else if (mode == PRIO_DIE) {
						// On the first death frame a random death clip starts. Random.Range with
						// integer bounds excludes the upper bound, so any of the four can be
						// chosen. Later frames set deadTrigger once the clip's time passes its
						// length, which ClampForever allows.
						if(currentBlendAnimation == null || !currentBlendAnimation.StartsWith("Die")) {
								StopBlend();
								string dieName = dieNames[UnityEngine.Random.Range(0,dieNames.Length)];
								animationRoot.Play(dieName);
								currentBlendAnimation = dieName;
						} else {
								AnimationState deathAnimation = animationRoot[currentBlendAnimation];
								deadTrigger = deathAnimation.time > deathAnimation.clip.length;
						}
		}
}


/// <summary>
/// Clears a finished overlay first, then plays the new one only if its priority is strictly higher,
/// so an equal priority never restarts. A shoot (2) during a reload (3) is ignored, while a reload
/// interrupts a shoot.
/// </summary>
public void PlayAdditive(int addMode, string animation) {
  if(!animationRoot.IsPlaying(currentAdditiveAnimation)) {
	    currentAdditiveAnimation = null;
	    currentAdditiveAnimationPrio = PRIO_ADD_NONE;
  }

  if (addMode > currentAdditiveAnimationPrio) {
      if (currentAdditiveAnimation != null)
          animationRoot.Stop(currentAdditiveAnimation);

	    animationRoot.Play(animation);
      currentAdditiveAnimation = animation;
      currentAdditiveAnimationPrio = addMode;
  }
}
              
/// <summary>
/// Builds a debug text of speed, both slots and every clip with non-zero weight, then logs it.
/// </summary>
public void UpdateAnimationInfo() {
    string info = null;
    info = "speed: " + normSpeed
				+ " blend(" + currentBlendAnimationPrio + "): " + currentBlendAnimation
				+ " add(" + currentAdditiveAnimationPrio + "): " + currentAdditiveAnimation + "\n\n";
    foreach(AnimationState anim in animationRoot)
        if (anim.weight > 0)
            info += String.Format("{0}: {1:0.00}/{2:0.00} weight: {3:0.00}\n", anim.name, anim.time, anim.clip.length, anim.weight);
    FLSystem.Log(info);
}
        
/// <summary>
/// Aim pitch in degrees is this base plus the offset from SetAimRotation, so an offset of 10 gives
/// 350.
/// </summary>
static float aimRotationBase = 340;
float aimRotation = aimRotationBase;
Transform aimRotationTransform;


public void SetAimRotation(float aimRotation) { this.aimRotation = aimRotationBase + aimRotation; }
public void SetAimRotationTransform(Transform trans) { aimRotationTransform = trans; }
		
/// <summary>
/// Runs after animation has posed the skeleton, so the pitch written here replaces the animated x
/// rotation for that frame. Skipped while dying so the death clip plays unchanged.
/// </summary>
public void LateUpdate() {
		if(aimRotationTransform && currentBlendAnimationPrio != PRIO_DIE) {
			Quaternion rotation = aimRotationTransform.rotation;
			Vector3 rot = rotation.eulerAngles;
			rot.x = aimRotation;
			rotation.eulerAngles = rot;
			aimRotationTransform.rotation = rotation;
		}
}

public void Shoot()
{
	PlayAdditive(PRIO_ADD_SHOOT, currentWeapon.modelDesc.animationName + "_Shoot");
}

public void Reload()
{
	string wprefix = currentWeapon.modelDesc.animationName; 
	PlayAdditive(PRIO_ADD_RELOAD, wprefix + "_Reload");
}

/// <summary>
/// Chooses a hit clip from the hit position. Negative z selects back hits, and y above 2 gives the
/// back-head variant. Otherwise positive x maps to the Left clips and the rest to Right.
/// </summary>
public void Hit(Vector3 pos)
{
	string animName = null;
	if(pos.z < 0) {
		if(pos.y > 2)
			animName = "HitBackHead";
		else if(pos.x > 0)
			animName = "HitBackLeft";
		else
			animName = "HitBackRight";
	} else {
		if(pos.x > 0)
			animName = "HitLeft";
		else
			animName = "HitRight";
	}
  PlayAdditive(PRIO_ADD_HIT, animName);
}

public void Main() {}



}

/*
 * Holds one weapon's ammo counts and difficulty-scaled stats and runs its firing logic as a small
 * state machine. updateFunc points at the current per-frame handler, Update calls it, and each
 * handler returns a WeaponState to the caller. The static nextState timestamp is shared by every
 * Weapon, so a shot, reload or empty click on any weapon delays all of them. A maxAmmo of zero
 * means an unlimited reserve: reloads refill the clip without drawing from ammo. InitRightWeapon
 * must run before SetShowWeapon, which uses the node it finds.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-frame weapon handler. The returned state tells the caller what happened, or NOCHANGE.
/// </summary>
public delegate WeaponState WeaponUpdateFunc();

[System.Serializable]
public class Weapon {

	public string name;
	public bool collected;
	public float firetime;
	public float reloadtime;
	public int ammo;
	public int maxAmmo;
	public int clipAmmo;
	public int clipSize;
	public int bulletDamage;
	public int headshotDamage;
	public int normalKillBloodMoney;
	public int headshotKillBloodMoney;
	public float errorPerShot;
	public bool ammoDirty;
	
	public WeaponDefinition weaponDef;
	public ModelWeaponDescriptor modelDesc;
	public Transform emitterNode;
	public Transform blastNode;
	public Transform nozzleNode;
	
	public Weapon(WeaponDefinition weaponDef, ModelWeaponDescriptor modelDesc, WeaponUserData weaponUserData) {
		updateFunc = UpdateIdle;
		this.weaponDef = weaponDef;
		this.modelDesc = modelDesc;
		
		this.collected = weaponUserData.collected;
		this.name = weaponDef.GetName ();
		this.firetime = weaponDef.GetFiretime ();
		this.reloadtime = weaponDef.GetReloadtime ();
		this.maxAmmo = weaponDef.GetMaxAmmo();
		// With an unlimited reserve the clip starts full; otherwise it takes as much of the saved
		// total as fits. For example, clip size 30 and saved ammo 100 give a clip of 30 and a
		// reserve of 70, while saved ammo 12 gives 12 and 0.
		if(this.maxAmmo == 0)
			this.clipAmmo = weaponDef.GetClipSize();
		else
			this.clipAmmo = Mathf.Min (weaponDef.GetClipSize (), weaponUserData.ammo);
		this.ammo = weaponUserData.ammo - this.clipAmmo;
		this.clipSize = weaponDef.GetClipSize ();
		this.ammoDirty = false;
		
		Difficulty difficulty = Persistent.difficulty;
		// Each stat table is indexed by the difficulty's integer value.
		bulletDamage = weaponDef.GetBulletDamage () [(int)difficulty];
		headshotDamage = weaponDef.GetHeadshotDamage () [(int)difficulty];
		normalKillBloodMoney = weaponDef.GetBucketScore () [(int)difficulty];
		headshotKillBloodMoney = weaponDef.GetHeadshotBucketScore () [(int)difficulty];
		errorPerShot = weaponDef.GetErrorPerShot () [(int)difficulty];
	}
	
	/// <summary>
	/// The current handler, UpdateIdle by default. Subclasses may swap it, as AutomaticWeapon does
	/// with UpdateShoot.
	/// </summary>
	protected WeaponUpdateFunc updateFunc;
	/// <summary>
	/// Handlers return NOCHANGE until Time.time reaches this value. It is static, so all weapons
	/// share it.
	/// </summary>
	public static float nextState=0;

	public virtual void InitRightWeapon(Transform rightHand) {
		if(!modelDesc.prefab)
			throw new Exception("Prefab not defined!");
		
		// The prefab instance only carries the model. The child named after the weapon is moved
		// under the hand before the instance is destroyed, so the child survives the Destroy.
		GameObject gameObject = (GameObject)GameObject.Instantiate(modelDesc.prefab, Vector3.zero, Quaternion.AngleAxis(0, Vector3.up));
		weaponNode = gameObject.transform.Find(name);
		if(!weaponNode)
			throw new Exception("Weapon Node Could not be found for name: " + name);
		weaponNode.parent = rightHand;
		GameObject.Destroy (gameObject);
		
		weaponNode.localPosition = modelDesc.handOffsetPosition;
		Vector3 handOffsetRotation = modelDesc.handOffsetRotation;
		Quaternion rotation = weaponNode.localRotation;
		rotation.eulerAngles = handOffsetRotation;
		weaponNode.localRotation = rotation;
		
		emitterNode = weaponNode.Find(name + "ShellEmitter");
		nozzleNode = weaponNode.Find(name + "Nozzle");
		blastNode = weaponNode.Find(name + "Blast");
		if(blastNode)
			Utils.setRender(blastNode, false);
		SetShowWeapon(false);
	}

	public Transform weaponNode;
	
	public virtual void SetShowWeapon(bool toggle) {
		if(weaponNode.renderer)
			weaponNode.renderer.enabled = toggle;
	}
	
	public void InstantiateBlastObject() {
		GameObject blast = null;
		if(blastNode) {
			blast = (GameObject) GameObject.Instantiate(blastNode.gameObject, blastNode.position, blastNode.rotation);
			// Each muzzle-flash copy gets a random yaw of 0 to 90 degrees, follows the nozzle and
			// is destroyed after 0.06 seconds.
			blast.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0,90), 0));
			blast.transform.parent = nozzleNode.transform;
			Utils.setRender(blast.transform, true);
			GameObject.Destroy(blast, 0.06f);
		}
	}
	
	public void ResetState()
	{
		updateFunc = UpdateIdle;
	}

	public WeaponState Update() { return updateFunc(); }

	public virtual WeaponState DoButtonDown()
	{
		// Shoots if the clip has rounds, else reloads if it can, else plays an empty click. Each
		// path sets nextState, so UpdateIdle waits the matching delay.
		if(this.CanShoot())
		{
			this.Shoot();
			nextState = Time.time + firetime;
			return WeaponState.SHOOT;
		} else if(this.CanReload())
		{
			this.UpdateReload();
			return WeaponState.RELOAD;
		} else {
			this.UpdateClick();
			return WeaponState.EMPTY;
		}
	}
	
	/// <summary>
	/// Waits until nextState has passed, then a shoot press takes precedence over a reload press. A
	/// reload press with a full clip, or no reserve, does nothing.
	/// </summary>
	public WeaponState UpdateIdle() {
		if(nextState > Time.time)
			return WeaponState.NOCHANGE;
		
		if(Utils.ShootButtonDown())
			return DoButtonDown();
		if(Utils.ReloadButtonDown()) {
			if(this.CanReload()) {
				this.UpdateReload();
				return WeaponState.RELOAD;
			}
		}
		return WeaponState.NOCHANGE;
	}
	
	public void UpdateReload() {
		this.Reload();
		nextState = Time.time + reloadtime;
	}
	
	public void UpdateClick() {
		// An empty click blocks input for half a second.
		nextState = Time.time + 0.5f;
	}
	
	public bool CanShoot() {
		bool canShoot = (clipAmmo > 0);
		return canShoot;
	}

	public bool CanReload() {
		// Reloading needs rounds in reserve, or an unlimited reserve, and a clip that is not
		// already full.
		bool canReload = ((maxAmmo == 0) || (ammo > 0)) && (clipAmmo != clipSize);
		return canReload;
	}

	public bool IsEmpty() {
		// Weapons with an unlimited reserve never report empty.
		return ((maxAmmo != 0) && (ammo == 0)) && (clipAmmo == 0);
	}
	
	/// <summary>
	/// Only limited-reserve weapons set ammoDirty. It stays set until SetAmmoClean and is read
	/// through IsAmmoDirty.
	/// </summary>
	public void Shoot() { clipAmmo--; if(this.maxAmmo != 0) this.ammoDirty = true; }

	public void Reload() {
		if(maxAmmo != 0) {
			// Moves only what the reserve holds. With clip size 30, clip 10 and reserve 15, the
			// clip becomes 25 and the reserve 0.
			int reloadAmmo = Mathf.Min(clipSize - clipAmmo, ammo);
			clipAmmo += reloadAmmo;
			ammo -= reloadAmmo;
			ammoDirty = true;
		} else
			clipAmmo = clipSize;
	}
	
	public string GetName() {
		return name;
	}

	public float GetFireTime() {
		return firetime;
	}

	public float GetReloadTime() {
		return reloadtime;
	}

	public int GetMaxAmmo() {
		return maxAmmo;
	}

	public int GetAmmo() {
		return ammo;
	}

	public int GetClipAmmo() {
		return clipAmmo;
	}

	public int GetClipSize() {
		return clipSize;
	}

	public int GetBulletDamage() {
		return bulletDamage;
	}

	public int GetHeadshotDamage() {
		return headshotDamage;
	}

	public bool IsCollected() {
		return collected;
	}
	
	public void SetClipAmmo(int ammo) { clipAmmo = ammo; }

	public virtual void AddAmmo(int ammo) {
		// Rounds beyond maxAmmo spill into the clip, up to clipSize, and anything past that is
		// dropped. With maxAmmo 90 and a reserve of 80, adding 20 leaves 90 in reserve and adds 10
		// to the clip.
		int excess = this.ammo + ammo - maxAmmo;
		if(excess > 0) {
			this.ammo = maxAmmo;
			clipAmmo = Mathf.Min(clipAmmo + excess, clipSize);
		} else
			this.ammo += ammo;
	}

	public bool IsAmmoDirty() { return ammoDirty; }
	public void SetAmmoClean() { ammoDirty = false; }

	public ModelWeaponDescriptor GetModelDesc() { return modelDesc; }

}

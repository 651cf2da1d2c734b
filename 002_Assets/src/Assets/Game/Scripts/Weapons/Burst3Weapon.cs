/*
 * Fires three shots per button press by reassigning updateFunc. DoButtonDown starts a burst,
 * reloads or clicks empty. UpdateBurst waits for each shot's time slot and hands off to
 * UpdateShoot, which fires and hands back; after the last shot, UpdateBurst waits out nextState
 * before going idle.
 */
using System;
using UnityEngine;

[Serializable]
public class Burst3Weapon : Weapon {
	public int numBurstBullets;
	public int currentBurstBullet;
	public float burstStart;
	
	public Burst3Weapon(WeaponDefinition weaponDef, ModelWeaponDescriptor modelDesc, WeaponUserData weaponUserData) : base(weaponDef, modelDesc, weaponUserData) {
		this.numBurstBullets = 3;
		this.currentBurstBullet = 0;
		this.burstStart = 0f;
	}

	public override WeaponState DoButtonDown() {
		if(this.CanShoot())
		{
			this.burstStart = Time.time;
			this.currentBurstBullet = 0;
			this.updateFunc = UpdateBurst;
			// The weapon stays busy for three fire intervals; a firetime of 0.1 gives 0.3 s after
			// the press.
			nextState = Time.time + numBurstBullets*firetime;
			return WeaponState.START;
		} else if(this.CanReload()) {
			this.UpdateReload();
			return WeaponState.RELOAD;
		} else {
			this.updateFunc = UpdateIdle;
			this.UpdateClick();
			return WeaponState.EMPTY;
		}
	}

	public WeaponState UpdateShoot() {
		currentBurstBullet++;
		this.Shoot();
		this.updateFunc = UpdateBurst;
		return WeaponState.START;
	}

	public WeaponState UpdateBurst() {
		if(currentBurstBullet < numBurstBullets) {
			// Shot n is due n·firetime after burstStart; running out of ammo mid-burst ends the
			// burst as empty.
			if(Time.time > burstStart + currentBurstBullet*firetime) {
				if(this.CanShoot()) {
					this.updateFunc = UpdateShoot;
					return WeaponState.SHOOT;
				} else {
					this.UpdateClick();
					this.updateFunc = UpdateIdle;
					return WeaponState.EMPTY;
				}
			}
			return WeaponState.NOCHANGE;
		}

		if(nextState > Time.time)
			return WeaponState.NOCHANGE;

		this.updateFunc = UpdateIdle;
		return WeaponState.IDLE;
	}
}

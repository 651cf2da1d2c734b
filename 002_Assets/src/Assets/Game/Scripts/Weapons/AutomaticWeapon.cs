/*
 * A weapon that keeps firing while the shoot button is held. DoButtonDown switches to UpdateShoot,
 * which fires again each time the shared delay passes and returns to idle when the button is no
 * longer reported.
 */
using System;
using UnityEngine;

[Serializable]
public class AutomaticWeapon : Weapon {
	public AutomaticWeapon(WeaponDefinition weaponDef, ModelWeaponDescriptor modelDesc, WeaponUserData weaponUserData) : base(weaponDef, modelDesc, weaponUserData) { }

	public override WeaponState DoButtonDown() {
		if(this.CanShoot())
		{
			this.updateFunc = UpdateShoot;
			this.Shoot();
			Weapon.nextState = Time.time + firetime;
			return WeaponState.SHOOT;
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
		if(nextState > Time.time)
			return WeaponState.NOCHANGE;
		// Goes back through DoButtonDown while ShootButton is true, so each repeat checks ammo
		// again and may reload or click instead.
		if(Utils.ShootButton())
			return DoButtonDown();
		this.updateFunc = UpdateIdle;
		return WeaponState.IDLE;
	}
}

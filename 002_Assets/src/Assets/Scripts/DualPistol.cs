/*
 * A two-handed pistol that fires its two guns in turn. A press with ammo shoots once and arms
 * ShootLeft, which waits firetime, fires the second shot, restarts the delay and returns to idle.
 * With no shot possible it reloads when allowed or clicks empty.
 */
using UnityEngine;

[System.Serializable]
public class DualPistol : DualWeapon
{
    public DualPistol(WeaponDefinition weaponDef, ModelWeaponDescriptor rightModelDesc, ModelWeaponDescriptor leftModelDesc, WeaponUserData weaponUserData)
        : base(weaponDef, rightModelDesc, leftModelDesc, weaponUserData)
    {
        ammoclipOffsets = new Vector3[] {
            new Vector3(-0.01456426f, 0.2269664f, -0.2681106f),
            new Vector3(-0.05741616f, 0.1487691f, -0.2048996f)
            };
    }

    public override WeaponState DoButtonDown()
    {
        if(CanShoot())
        {
            Shoot();
            nextState = Time.time + firetime;
            updateFunc = ShootLeft;
            return WeaponState.SHOOT;
        }
        else if(CanReload())
        {
            UpdateReload();
            return WeaponState.RELOAD;
        }
        else
        {
            UpdateClick();
            return WeaponState.EMPTY;
        }
    }

    public WeaponState ShootLeft()
    {
        if(Time.time < nextState) return WeaponState.NOCHANGE;
        nextState = Time.time + firetime;
        Shoot();
        updateFunc = UpdateIdle;
        return WeaponState.SHOOTLEFT;
    }
}

/*
 * A two-handed MAC10 that fires one shot on a trigger press and a second on the very next update
 * through UpdateShootLeft. It then waits firetime before UpdateShoot either fires again through
 * DoButtonDown while the button is held or goes idle. With no shot possible it reloads if allowed,
 * otherwise clicks empty and idles.
 */
using UnityEngine;

[System.Serializable]
public class DualMAC10 : DualWeapon
{
    public DualMAC10(WeaponDefinition weaponDef, ModelWeaponDescriptor rightModelDesc, ModelWeaponDescriptor leftModelDesc, WeaponUserData weaponUserData)
        : base(weaponDef, rightModelDesc, leftModelDesc, weaponUserData)
    {
        // Local offsets of the ejected clips, used by EjectClips: index 0 for the left weapon node
        // and index 1 for the right.
        ammoclipOffsets = new Vector3[] {
            new Vector3(-0.01229503f, 0.1688987f, -0.3808017f),
            new Vector3(0.009384386f, 0.135246f, -0.3727014f)
            };
    }

    public override WeaponState DoButtonDown()
    {
        if(CanShoot())
        {
            updateFunc = UpdateShootLeft;
            Shoot();
            nextState = Time.time + firetime;
            return WeaponState.SHOOT;
        }
        else if(CanReload())
        {
            UpdateReload();
            return WeaponState.RELOAD;
        }
        else
        {
            updateFunc = UpdateIdle;
            UpdateClick();
            return WeaponState.EMPTY;
        }
    }

    public WeaponState UpdateShootLeft()
    {
        Shoot();
        updateFunc = UpdateShoot;
        return WeaponState.SHOOTLEFT;
    }

    public WeaponState UpdateShoot()
    {
        if(Time.time < nextState) return WeaponState.NOCHANGE;

        if(Utils.ShootButton()) return DoButtonDown();

        updateFunc = UpdateIdle;
        return WeaponState.IDLE;
    }
}

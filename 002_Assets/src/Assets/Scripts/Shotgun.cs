/*
 * A shotgun that finds its ShotgunReload child at init, hides it, and then shows or hides it along
 * with the rest of the weapon.
 */
using UnityEngine;

[System.Serializable]
public class Shotgun : Weapon
{
    public Transform reloader;
    public Shotgun(WeaponDefinition weaponDef, ModelWeaponDescriptor modelDesc, WeaponUserData weaponUserData)
        : base(weaponDef, modelDesc, weaponUserData)
    {
    }

    public override void InitRightWeapon(Transform rightHand)
    {
        base.InitRightWeapon(rightHand);
        reloader = weaponNode.Find("ShotgunReload");
        // A model without the reload child makes init throw.
        if(reloader) Utils.setRender(reloader, false);
        else throw new System.Exception("Shotgun Reloader not found");
    }

    public override void SetShowWeapon(bool toggle)
    {
        base.SetShowWeapon(toggle);

        if(reloader)
        {
          Utils.setRender(reloader, toggle);
        }
    }
}

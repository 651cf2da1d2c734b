/*
 * A radio weapon that owns a separate target marker, spawned from a prefab and hidden before base
 * init. Showing the weapon shows the marker and disables its RadioTargetAcquired animation. Hiding
 * it hides the marker and holds that animation at its first frame with full weight and speed 0.
 */
using UnityEngine;

[System.Serializable]
public class Radio : Weapon
{
    public Transform radioTarget;

    public Radio(WeaponDefinition weaponDef, ModelWeaponDescriptor modelDesc, WeaponUserData weaponUserData)
        : base(weaponDef, modelDesc, weaponUserData)
    {
    }

    public override void InitRightWeapon(Transform rightHand)
    {
        var radioTargetPrefab = FLSystem.GetInstance().radioTargetPrefab;
        var obj = (GameObject)Object.Instantiate(radioTargetPrefab);
        radioTarget = obj.transform;
        Utils.setRender(radioTarget, false);

        base.InitRightWeapon(rightHand);
    }

    public override void SetShowWeapon(bool toggle)
    {
        base.SetShowWeapon(toggle);

        var anim = radioTarget.animation["RadioTargetAcquired"];
        if(toggle)
        {
            anim.enabled = false;
            anim.speed = 1.0f;
            anim.weight = 0.0f;
        }
        else
        {
            anim.enabled = true;
            anim.time = 0.0f;
            anim.weight = 1.0f;
            anim.speed = 0.0f;
        }

        Utils.setRender(radioTarget, toggle);
    }
}

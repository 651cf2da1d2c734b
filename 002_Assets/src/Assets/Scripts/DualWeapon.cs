/*
 * Pairs two Weapon objects built from one definition: the base part of this object is the
 * left-hand model, and rightWeapon is a separate Weapon for the right-hand model. Init and show
 * calls are forwarded so both hands stay in step. EjectClips spawns one clip prefab from each
 * hand's node after a fixed delay.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class DualWeapon : Weapon
{
    public Weapon rightWeapon;
    public Vector3[] ammoclipOffsets;

    public DualWeapon(WeaponDefinition weaponDef, ModelWeaponDescriptor rightModelDesc, ModelWeaponDescriptor leftModelDesc, WeaponUserData weaponUserData)
        : base(weaponDef, leftModelDesc, weaponUserData)
    {
        rightWeapon = new Weapon(weaponDef, rightModelDesc, weaponUserData);
        rightWeapon.name = rightModelDesc.name;
    }

    public override void InitRightWeapon(Transform rightHand)
    {
        rightWeapon.InitRightWeapon(rightHand);
    }

    public virtual void InitLeftWeapon(Transform leftHand)
    {
        // The base init is reused for the left hand, so it runs while name holds the right model's
        // name; name is then set back to this object's own model name.
        name = rightWeapon.modelDesc.name;
        base.InitRightWeapon(leftHand);
        name = modelDesc.name;
    }

    public override void SetShowWeapon(bool toggle)
    {
        base.SetShowWeapon(toggle);
        if(rightWeapon.weaponNode) rightWeapon.SetShowWeapon(toggle);
    }

    public IEnumerator EjectClips()
    {
        // Both offsets are needed; otherwise the coroutine ends without spawning anything.
        if(ammoclipOffsets == null || ammoclipOffsets.Length < 2) yield break;
        yield return new WaitForSeconds(0.52f);

        var clipPrefab = FLSystem.GetInstance().clipPrefab;
        Transform node = null;
        Vector3 position;
        Quaternion rotation;
        GameObject obj = null;

        node = weaponNode;
        position = node.TransformPoint(ammoclipOffsets[0]);
        rotation = node.rotation;
        obj = (GameObject)Object.Instantiate(clipPrefab, position, rotation);
        // Each clip gets an immediate velocity change of 4, opposite its weapon node's forward
        // direction and independent of the clip's mass.
        obj.rigidbody.AddForce(-node.forward * 4, ForceMode.VelocityChange);

        node = rightWeapon.weaponNode;
        position = node.TransformPoint(ammoclipOffsets[1]);
        rotation = node.rotation;
        obj = (GameObject)Object.Instantiate(clipPrefab, position, rotation);
        obj.rigidbody.AddForce(-node.forward * 4, ForceMode.VelocityChange);
    }
}

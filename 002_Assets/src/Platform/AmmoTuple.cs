/*
 * Serializable pair that holds a weapon id and an ammo count, both set by the constructor.
 */
using System;
using Boo;
using UnityEngine;

[Serializable]
public class AmmoTuple {
    public string weaponId;
    public int ammoCount;
    public AmmoTuple(string weaponId, int ammoCount) {
        this.weaponId = weaponId;
        this.ammoCount = ammoCount;
    }
}

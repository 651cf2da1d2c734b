using System;
using UnityEngine;

[Serializable]
public class PickupScript : MonoBehaviour {
	public PickupType pickupType;

	private AmmoTuple[] ammoPayload = new AmmoTuple[0];	// Ammo: set by the tent that drops it

	public AmmoTuple[] GetAmmoPayload() {
		return ammoPayload;
	}

	public void SetAmmoPayload(AmmoTuple[] payload) {
		ammoPayload = payload;
	}
}

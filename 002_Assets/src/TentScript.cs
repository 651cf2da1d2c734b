/*
 * Runs an HQ tent where the player calls in supply drops. Update waits until the cooldown in
 * pickupsTimer has passed, relights the tent and sends a supply request once the player comes
 * within range. StartDropPickups then parses the reply, schedules a DropPickup coroutine per drop,
 * spawns the support aircraft and restarts the cooldown. A pickup is spawned only when no pickup
 * of that type exists, and GetPickup returns the current ones.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PickupDef {
	public Transform drop;
	public float timeout;
	public PickupType type;
        public object values;
}

[Serializable]
public class TentScript : MonoBehaviour {
    /// <summary>
    /// Compared with squared distances, so 100 means a radius of 10 units.
    /// </summary>
    public float collisionRadiusSquared = 100;
    /// <summary>
    /// Seconds of cooldown after a drop before the tent can be used again.
    /// </summary>
    public float pickupsTimeout = 60;
    public Vector3 planePos = new Vector3(8,25.8f,-88.8f);
    public GameObject ammoPickupPrefab;
    public GameObject repairPickupPrefab;
    public GameObject supportAircraftPrefab;
	public Color greenLightEnabled = new Color(0,1,.25f,1);
	public Color greenLightDisabled = new Color(0,0,0,1);
	public Color redLightEnabled = new Color(1,0,0,1);
	public Color redLightDisabled = new Color(0,0,0,1);

	private GameObject ammoPickupInstance;
	private GameObject repairPickupInstance;
	private float pickupsTimer = 0;
	private bool activeToggle = true;

    public void Awake() {
        if(!ammoPickupPrefab) {
            throw new Exception("ammoPickupPrefab not assigned!");
        }

        if(!repairPickupPrefab) {
            throw new Exception("repairPickupPrefab not assigned!");
        }

        if(!supportAircraftPrefab) {
        	throw new Exception("supportAircraftPrefab not assigned");
        }

		this.SetActiveLight(true);
    }

    public void Update() {
        if(CanUse()) {
	        FLSystem flsys = FLSystem.GetInstance();
	        if(flsys) {
	            // activeToggle makes the light and sound restart once per cooldown, not on every
	            // frame.
	            if(!activeToggle) {
	            	activeToggle = true;
	            	SetActiveLight(true);
	            	GetComponent<AudioSource>().Play();
	            }

	            GameObject player = flsys.GetPlayer();

	            float distanceSquared = (transform.position - player.transform.position).sqrMagnitude;
	            if(distanceSquared < collisionRadiusSquared) {
	                // Infinity keeps CanUse false so the request is not repeated every frame while
	                // the player stays in range; StartDropPickups later replaces it with a finite
	                // cooldown.
	                pickupsTimer = float.PositiveInfinity; // hack to prevent double drop

	                Persistent.GetNWC().RequestSupplies();
	            }
	        }
        }
    }

    /// <summary>
    /// After tokens[1], the drop count, each drop gives a type and a delay in seconds, and Ammo
    /// also gives a weapon count followed by that many name and ammo pairs. For example 2, Toolbox,
    /// 5, Ammo, 3, 1, Rifle, 30 schedules a repair pickup after 5 seconds and an ammo pickup after
    /// 3 seconds carrying 30 Rifle rounds.
    /// </summary>
    public void StartDropPickups(string[] tokens) {
        int dropCount = Utils.ParseInt(tokens[1]);    
                int index = 2;
        for (int i = 0; i < dropCount; ++i) {          
                        string type = tokens[index++];
			PickupDef p = new PickupDef();
                        p.timeout = Utils.ParseFloat(tokens[index++]);
	                if(type == "Toolbox") {
        	        	p.type = PickupType.Repair;
                	        p.drop = transform.Find("DropToolbox");
                	}
                	else if(type == "Ammo") {
                	        p.type = PickupType.Ammo;
                	        p.drop = transform.Find("DropAmmo");
                                int weaponCount = Utils.ParseInt(tokens[index++]);
       				var list =  new UnityScript.Lang.Array();
                                for (int j = 0; j < weaponCount; j++) {
                                        string weaponName = tokens[index++];
                                        int ammoCount = Utils.ParseInt(tokens[index++]);
                                       	list.Add(new AmmoTuple(weaponName, ammoCount));
                                }
                                p.values = list.ToBuiltin( typeof( AmmoTuple ) );
                	}
                	else {
                	        // An unknown type reads only its type and delay tokens and gets no
                	        // drop point, so no pickup is scheduled for it.
                	        Debug.LogWarning("ignored drop type " + type);
                	}

			if(Application.isEditor && !p.drop) {
				Debug.Log("drop point for type " + type + " not found");
			}
			else {
					if (p.drop) StartCoroutine(DropPickup(p));
			}
        }

        Sounds.PlayClipAtPoint(transform.position, GameSounds.instance.airsupportConfirm);
        // This finite cooldown replaces the infinity set in Update.
        pickupsTimer = Time.time + pickupsTimeout;
        
        //spawn support aircraft
        Instantiate(supportAircraftPrefab, planePos, Quaternion.identity);
        
        SetActiveLight(false);
        activeToggle = false;
        
        //HALT the audio
        GetComponent<AudioSource>().Stop();
    }

	private IEnumerator DropPickup(PickupDef pickupDef) {

		Quaternion kStand = Quaternion.AngleAxis (90, Vector3.left);

		// After the delay, the pickup is spawned upright at its drop point unless one of that type
		// already exists.
		yield return new WaitForSeconds(pickupDef.timeout);

		// hmm, this check does not really help if the other end is too slow
		if(pickupDef.type == PickupType.Repair && !repairPickupInstance) {
			repairPickupInstance = (GameObject) Instantiate(repairPickupPrefab, pickupDef.drop.position, kStand);
		}

		if(pickupDef.type == PickupType.Ammo && !ammoPickupInstance) {
		        ammoPickupInstance = (GameObject) Instantiate(ammoPickupPrefab, pickupDef.drop.position, kStand);
		        PickupScript p = (PickupScript) ammoPickupInstance.GetComponent( typeof( PickupScript ) );

                        AmmoTuple[] clips = (AmmoTuple[]) pickupDef.values;
                        p.SetAmmoPayload( clips );
		}

	}

    /// <summary>
    /// True lights the green lamp and blacks out the red one; false does the opposite, and a
    /// missing lamp child is skipped.
    /// </summary>
    private void SetActiveLight(bool toggle) {
		Transform child = transform.Find("HQTent/HQTentGreenLight");
		if(child) child.renderer.material.color = toggle?greenLightEnabled:greenLightDisabled;
		child = transform.Find("HQTent/HQTentRedLight");
		if(child) child.renderer.material.color = toggle?redLightDisabled:redLightEnabled;
    }

    public GameObject GetPickup(PickupType type) {
		GameObject pickup =  null;
		switch(type) {
			case PickupType.Ammo:
				pickup = ammoPickupInstance;
				break;
			case PickupType.Repair:
				pickup = repairPickupInstance;
				break;
			default:
				pickup = null;
				break;
		}

		return pickup;
    }

    /// <summary>
    /// The timer starts at 0, so the tent becomes usable as soon as game time is above zero.
    /// </summary>
    public bool CanUse() {
    	return pickupsTimer < Time.time;
    }
}

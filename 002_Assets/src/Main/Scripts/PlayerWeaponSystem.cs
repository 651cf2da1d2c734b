/*
 * Builds and switches the player's weapons. InitWeapons walks the weapon model descriptors, keeps
 * only those the user has equipped, creates the matching Weapon subclass for each, attaches it to
 * the hand bones and stores them in descriptor order; the lookup and selection methods read that
 * array, so it must run first. currentWeapon indexes the array and starts at 0. SelectWeapon hides
 * the old weapon, shows the new one and sets the shared Weapon.nextState time, which
 * IsWeaponSwitchAllowed checks to block switching for weaponSwitchTime seconds.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(ThirdPersonController))]
[AddComponentMenu("Third Person Player/Player Weapon System")]
public class PlayerWeaponSystem : MonoBehaviour
{
	private Weapon[] weapons;
	private int currentWeapon;

	/// <summary>
	/// Delay after a switch: a switch at time 10.0 blocks further switching until after 10.4.
	/// </summary>
	private static float weaponSwitchTime = 0.4f;

	public PlayerWeaponSystem()
	{
		currentWeapon = 0;
	}

	int FindWeaponIndex(string weaponName)
	{
		for (int i = 0; i < weapons.Length; i += 1)
		{
			if (weapons[i].GetName() == weaponName)
			{
				return i;
			}
		}
		// -1 means no weapon has that name; FindWeapon turns it into null.
		return -1;
	}

	public Weapon FindWeapon(string weaponName)
	{
		var index = FindWeaponIndex(weaponName);
		if (index == -1)
			return null;

		return weapons[index];
	}

	public Weapon SelectWeapon(Weapon newWeapon)
	{
		weapons[currentWeapon].SetShowWeapon(false);
		// Both the outgoing and incoming weapon are reset, so no firing or reload state carries
		// across the switch.
		weapons[currentWeapon].ResetState();

		var newIndex = FindWeaponIndex(newWeapon.GetName());
		currentWeapon = newIndex;

		weapons[currentWeapon].SetShowWeapon(true);
		weapons[currentWeapon].ResetState();
		// nextState is static on Weapon, so this one delay applies to all weapons.
		Weapon.nextState = Time.time + weaponSwitchTime;
		return weapons[currentWeapon];
	}

	public bool IsWeaponSwitchAllowed()
	{
		return Time.time > Weapon.nextState;
	}

	public Weapon FindWeaponByType(int weaponType)
	{
		for (int i = 0; i < weapons.Length; i++)
		{
			var weapon = weapons[i];
			// When several weapons share a type, the first in array order is returned.
			if (weapon.weaponDef.type == weaponType)
				return weapon;
		}

		return null;
	}

	public Weapon GetCurrentWeapon()
	{
		return weapons[currentWeapon];
	}

	public Weapon[] GetWeapons()
	{
		return weapons;
	}

	public ModelWeaponDescriptor[] GetModelWeaponDescriptors()
	{
		return FLSystem.GetInstance().weaponDescriptors.modelWeaponDescriptors;
	}
	
	public void InitWeapons()
	{
		var weaponList = new UnityScript.Lang.Array();
		Weapon weapon = null;

		var spineTop = transform.Find("PlayerCharacterFBX/PlayerArmature/master/spinebase/spine.top");
		if (!spineTop)
			throw new System.Exception("Couldn't find spinetop!");
		
		var rightHand = spineTop.Find("Shoulder_L/arm.upper_L/arm.lower_L/hand_L");
		if (!rightHand)
			throw new System.Exception("Couldn't find right hand!");
		
		var leftHand = spineTop.Find("Shoulder_R/arm.upper_R/arm.lower_R/hand_R");
		if (!leftHand)
			throw new System.Exception("Couldn't find left hand!");

		foreach (var modelDesc in GetModelWeaponDescriptors())
		{
			var def = GameplaySettings.GetWeaponDef(modelDesc.name, GameplaySettings.WD_PLAYER);
			var userData = UserData.GetInstance().GetWeaponUserDataByName(modelDesc.name);

			// Unequipped weapons are skipped before the user-data check, so missing data throws
			// only for equipped ones.
			if (!UserData.GetInstance().IsEquipped(modelDesc.name))
			{
				continue;
			}

			if (userData == null)
			    throw new System.Exception("WeaponUserData for " + modelDesc.name + " not present.");

		    // The name picks the runtime class; several names share one class, and any unlisted
		    // name aborts initialization.
		    switch (modelDesc.name)
		    {
			    case "Pistol":
			    case "Sniper":
			        weapon = new Weapon(def, modelDesc, userData);
			        break;
			    
			    case "M4":
			        weapon = new AutomaticWeapon(def, modelDesc, userData);
			        break;
			        
			    case "RPG":
			        weapon = new RPG(def, modelDesc, userData);
			        break;
			        
			    case "Radio":
			        weapon = new Radio(def, modelDesc, userData);
			        break;
			    
			    case "Minigun":
			        weapon = new Minigun(def, modelDesc, userData);
			        break;
			    
			    case "MAC10":
			        weapon = new AutomaticWeapon(def, modelDesc, userData);
			        break;
			    
			    case "Famas":
			        weapon = new Burst3Weapon(def, modelDesc, userData);
			        break;
			    
			    case "Shotgun":
			        weapon = new Shotgun(def, modelDesc, userData);
			        break;
			    
			    case "DualPistol":
			    {
			        // Dual weapons are built from the single weapon's model descriptor plus their
			        // own, and additionally get a weapon on the left hand bone.
			        var pistolModelDescriptor = FLSystem.GetInstance().weaponDescriptors.FindModelWeaponDescriptor("Pistol");
			        var dw = new DualPistol(def, pistolModelDescriptor, modelDesc, userData);
			        dw.InitLeftWeapon(leftHand);
				    weapon = dw;
			        break;	
			    }
			    
			    case "DualMAC10":
			    {
			        var macModelDescriptor = FLSystem.GetInstance().weaponDescriptors.FindModelWeaponDescriptor("MAC10");
			        var dw = new DualMAC10(def, macModelDescriptor, modelDesc, userData);
			        dw.InitLeftWeapon(leftHand);
				    weapon = dw;
			        break;
			    }

			    default:
				    throw new System.Exception("Unsupported weapon definition: " + modelDesc.name);
		    }
		    
		    // Every weapon, dual ones included, is also initialized on the right hand bone.
		    weapon.InitRightWeapon(rightHand);
			weaponList.Add(weapon);
		}

		if (weaponList.length == 0)
			throw new System.Exception("Cannot start without weapon!");

		// Order follows the descriptor order, so index 0 is the first equipped descriptor.
		weapons = (Weapon[])weaponList.ToBuiltin(typeof(Weapon));
		
		// Only the weapon at currentWeapon is made visible; the rest stay hidden until selected.
		weapons[currentWeapon].SetShowWeapon(true);

		if (FLSystem.GetInstance().muchAmmoMode)
		{
			foreach (var w in weapons)
			{
				// Weapons with maxAmmo 0 keep it, so the boost reaches only ammo-using weapons,
				// while every weapon is marked collected.
				if (w.maxAmmo != 0)
				{
					w.maxAmmo = 1000;
					w.ammo = 1000;
					w.clipAmmo = w.clipSize;
				}
				
				w.collected = true;
			}
		}
   }
}

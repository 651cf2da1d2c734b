/*
 * Dresses a character from outfit descriptors looked up by name. Skin and outfit materials go into
 * fixed slots of the child skinned mesh, the helmet gets its own material, and accessory prefabs
 * are spawned under the helmet or head bone. Awake must run first to find the helmet renderer,
 * which both the helmet material and helmet-attached accessories rely on. Each ApplyOutfit call
 * destroys the previous call's accessories before adding new ones, so the list holds only the
 * current set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CustomizeCharacter : MonoBehaviour
{
	private MeshRenderer helmetRenderer;
	/// <summary>
	/// Instances spawned by AddAccessory; ClearAccessories destroys them and empties the list.
	/// </summary>
	private ArrayList attachedAccessories;
	
	public CustomizeCharacter()
	{
		this.attachedAccessories = new ArrayList();
	}
	
	public void Awake()
	{
		// The lookup starts at the parent transform, not at this object.
		var objHelmet = Utils.Find(transform.parent, "PlayerHelmet");

		if (objHelmet)
		{
			helmetRenderer = (MeshRenderer)objHelmet.GetComponentInChildren(typeof(MeshRenderer));
			if (!helmetRenderer)
				Debug.LogError("Could not find helmet renderer");
		}
		else
		{
			Debug.LogError("Couldn't find helmet");
		}
	}

	bool AddAccessory(ModelOutfitAccessory accessory)
	{
		Transform tr = null;
		var attachPoint = accessory.attachPoint;
		
		if (attachPoint == AccessoryAttachPoint.HELMET)
		{
			tr = helmetRenderer.transform;
		}
		else if (attachPoint == AccessoryAttachPoint.HEAD)
		{
			tr = Utils.Find(transform.parent, "head");
		}

		// The copy is placed at the attach bone's pose and then parented to it, so it follows the
		// bone from then on.
		var newObj = (GameObject)Instantiate(accessory.gameObject, tr.position, tr.rotation);
		newObj.transform.parent = tr;

		attachedAccessories.Add(newObj);
		// Tells whether this accessory asks for a strap; ApplyOutfit ORs these results together.
		return accessory.needsStrap;
	}

	void ClearAccessories()
	{
		foreach (GameObject item in attachedAccessories)
			Destroy(item);

		attachedAccessories.Clear();
	}

	public void ApplyOutfit(string skinName, string outfitName, string helmetName, UnityScript.Lang.Array accessorynames)
	{
		var modelOutfitDescriptors = Persistent.GetInstance().modelOutfitDescriptors;
		if (modelOutfitDescriptors)
		{
			var smr = (SkinnedMeshRenderer)GetComponentInChildren(typeof(SkinnedMeshRenderer));
			// sharedMaterials hands back a copy of the array, so edits take effect only when
			// assigned back, which happens once for skin and outfit together.
			var materials = smr.sharedMaterials;
			var needsApply = false;

			var skin = (ModelOutfitSkin)modelOutfitDescriptors.GetModelOutfit(OutfitType.SKIN, skinName);
			if (skin != null)
			{
				// Material slots are fixed by index: 0 skin, 1 cloth, 2 kevlar, 3 boots.
				materials[0] = skin.skin;
				needsApply = true;
			}
			else
			{
				Debug.LogWarning("skin " + skinName + " not found");
			}

			var outfit = (ModelOutfitOutfit)modelOutfitDescriptors.GetModelOutfit(OutfitType.OUTFIT, outfitName);
			if (outfit != null)
			{
				materials[1] = outfit.cloth;
				materials[2] = outfit.kevlar;
				materials[3] = outfit.boots;
				needsApply = true;
			}
			else
			{
				Debug.LogWarning("outfit " + outfitName + " not found");
			}

			if (needsApply)
				smr.sharedMaterials = materials;

			var helmet = (ModelOutfitHelmet)modelOutfitDescriptors.GetModelOutfit(OutfitType.HELMET, helmetName);
			if (helmet != null)
				helmetRenderer.material = helmet.helmetMaterial;
			else
				Debug.LogWarning("helmet " + helmetName + " not found");
			
			// Removing the old accessories first keeps repeated calls from stacking copies.
			ClearAccessories();
			var needsStrap = false;
			foreach (string item in accessorynames)
			{
				var accessory = (ModelOutfitAccessory)modelOutfitDescriptors.GetModelOutfit(OutfitType.ACCESSORY, item);
				if (accessory != null)
					needsStrap |= AddAccessory(accessory);
				else
					Debug.LogWarning("accessory " + item + " not found");
			}

			// At most one strap is added: if a helmet item and a head item both return true, one
			// strap still results.
			if (needsStrap)
			{
				var strap = (ModelOutfitAccessory)modelOutfitDescriptors.GetModelOutfit(OutfitType.ACCESSORY, "STRAP");
				AddAccessory(strap);
			}
		}
		else
		{
			Debug.LogWarning("modelOutfitDescriptors not found");
		}
	}
}

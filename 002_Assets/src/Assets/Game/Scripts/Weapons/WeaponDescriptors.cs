/*
 * Holds arrays of weapon model, HUD and menu descriptors, and finds a model descriptor by its
 * exact name.
 */
using UnityEngine;

[System.Serializable]
public class WeaponDescriptors : MonoBehaviour {

	public ModelWeaponDescriptor[] modelWeaponDescriptors;
	public WeaponHUDDef[] weaponHUDDefs;
	public MenuWeaponDescriptor[] menuWeaponDescriptors;

	/// <summary>
	/// The first match wins, and it returns null when no descriptor matches.
	/// </summary>
	public ModelWeaponDescriptor FindModelWeaponDescriptor(string name)
	{
		for (int i = 0; i < modelWeaponDescriptors.Length; i++) {
			if(modelWeaponDescriptors[i].name == name) return modelWeaponDescriptors[i];
		}
		
		return null;
	}

	public void Main () {}
}

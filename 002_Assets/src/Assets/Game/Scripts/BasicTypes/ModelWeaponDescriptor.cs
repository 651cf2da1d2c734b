/*
 * Serializable weapon model data: prefab, animation clip prefix, hand placement offsets, and
 * firing, equip, empty and reload sounds.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class ModelWeaponDescriptor {
	public string       name;
	public GameObject   prefab;
	public string       animationName;
	public Vector3      handOffsetPosition;
	public Vector3      handOffsetRotation;
	public SoundDesc[]  blastSounds;
	public SoundDesc    equipSound;
	public SoundDesc    emptySound;
	public SoundDesc    reloadSound;
	
}

using System;
using UnityEngine;

[Serializable]
[EditorAttribute]
// Describes a mission selectable in UI
public class MissionDescriptor : BuyableMenuDescriptor
{
	// Description in UI
	public string menuDescription;

	public Texture2D[] menuStoryTextures;

	public string[] menuStoryDescriptions;
	
	// Scene name to load when mission is selected
	public string gameSceneName;

	// Order of a mission
	public int order;

	// Indicates if mission supports endless mode
	public bool supportsEndless;

	// Indicates whether the UI lets the player choose a duration for this mission
	public bool canChooseDuration = true;
}

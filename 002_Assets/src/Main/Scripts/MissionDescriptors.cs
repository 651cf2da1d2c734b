using UnityEngine;

[System.Serializable]
public class MissionDescriptors : MonoBehaviour
{
	// All missions
	public MissionDescriptor[] missionDescriptors;

	// Index of last mission of campaign mission type
	public int lastCampaignMission;

	// List of threat levels to select
	public TextPickerOption[] threatLevelOptions;

	// List of durations to select
	public TextPickerOption[] durationOptions;

	// Index of default durations option
	public int defaultSelectedDurationOption;

	public MissionDescriptor FindBySceneName(string sceneName)
	{
		for (int i = 0; i < missionDescriptors.Length; i++)
		{
			var missionDescriptor = missionDescriptors[i];
			if (missionDescriptor.gameSceneName == sceneName)
				return missionDescriptor;
		}

		return null;
	}
}

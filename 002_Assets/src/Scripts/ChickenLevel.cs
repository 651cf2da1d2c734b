using System;
using UnityEngine;

[Serializable]
public class ChickenLevel : MonoBehaviour
{
	public GameObject[] chickenGroups;
	public GameObject chickenBoss;
	public GameObject cutScenePrefab;
	/// <summary>
	/// Moves from KILL_ALL_CHICKENS to KILL_BOSS once, in UpdateSmallChickens; nothing sets it
	/// back.
	/// </summary>
	ChickenLevelState	state = ChickenLevelState.KILL_ALL_CHICKENS;
	Vector3				bossPosition;
	GameObject			cutSceneInstance;
	
	public void Awake()
	{
		if (chickenGroups.Length == 0)
			throw new System.Exception ("Please add one or more chickenGroups!");
		foreach (var chickenGroup in chickenGroups)
			if (!chickenGroup)
				throw new System.Exception ("Please make sure that every chickenGroup is assigned!");
		if (!chickenBoss)
			throw new System.Exception ("Please add a chickenBoss!");
		bossPosition = chickenBoss.transform.position;

		// The boss stays hidden until every chicken in every group is inactive.
		Utils.SetActiveChecked (chickenBoss.transform, false);
		if (!cutScenePrefab)
			throw new System.Exception ("Please add a cutSceneprefab!");
	}
		
	public void Update ()
	{
		switch (state)
		{
		case ChickenLevelState.KILL_ALL_CHICKENS:
			UpdateSmallChickens ();
			break;
		
		case ChickenLevelState.KILL_BOSS:
			UpdateBoss ();
			break;
		}
	}
	
	void UpdateSmallChickens ()
	{
		// Stays false only if no child of any group is active; the break leaves just the inner
		// loop, and an empty group counts as cleared.
		bool active = false;
		foreach (var chickenGroup in chickenGroups)
			foreach (Transform chicken in chickenGroup.transform)
			{
				if (!chicken.gameObject.active) continue;
				active = true;
				break;
			}
		
		if (!active)
		{
			// Runs once, because the state switch below stops Update from calling
			// UpdateSmallChickens again.
			cutSceneInstance = (GameObject)UnityEngine.Object.Instantiate (cutScenePrefab);
			Utils.SetActiveChecked (chickenBoss.transform, true);
			state = ChickenLevelState.KILL_BOSS;
		}
	}
	
	void UpdateBoss ()
	{
		// A destroyed object tests false here, and the won mode is set again each frame while the
		// state stays KILL_BOSS.
		if (!chickenBoss)	// destroyed already if the bird died
			FLSystem.GetInstance().SetEndSequenceMode (FLSystem.ESM_WON);
	}
}

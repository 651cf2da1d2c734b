/*
 * Hands this level's three enemy prefabs to FLSystem: Awake fails fast if any is unassigned, and
 * Update retries every frame until an FLSystem instance exists, then copies them and destroys its
 * own object.
 */
using UnityEngine;

[System.Serializable]
public class XmasLevelInit : MonoBehaviour
{
	public GameObject enemyPrefabAK47;
	public GameObject enemyPrefabRPG;
    public GameObject enemyPrefabExploder;

	public void Awake()
	{
		if (!enemyPrefabAK47)
			throw new System.Exception("Please assign enemyPrefabAK47!");

		if (!enemyPrefabRPG)
			throw new System.Exception("Please assign enemyPrefabRPG!");

        if (!enemyPrefabExploder)
            throw new System.Exception("Please assign enemyPrefabExploder!");
    }

	// Update is called once per frame
	public void Update()
	{
		var flSystem = FLSystem.GetInstance();
		if (flSystem)
		{
			flSystem.enemyPrefabAK47 = enemyPrefabAK47;
			flSystem.enemyPrefabRPG = enemyPrefabRPG;
            flSystem.enemyPrefabExploder = enemyPrefabExploder;

            // Destroying the object stops further Update calls, so the copy happens only once.
            Destroy(this.gameObject);
		}
	}
}

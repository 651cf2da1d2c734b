// The "Xmassacre" mission: the town hall defence at Christmas. XmasLevelInit hands FLSystem the Christmas enemies (each wearing an
// XmasHead that a headshot blows off) before the first wave; the mission's game id XMASSACRE makes the music play the Christmas track.
using UnityEngine;
using UnityEngine.Headless;

public static partial class Scenes
{
	static void Xmassacre()
	{
		Townhall();
		Obj("ChristmasTree", null, typeof(MeshRenderer)).transform.position = new Vector3(12, 0, 30);
		XmasLevelInit init = Add<XmasLevelInit>(Obj("XmasLevelInit"));
		init.enemyPrefabAK47 = XmasEnemyPrefab(EnemyType.AK47);
		init.enemyPrefabRPG = XmasEnemyPrefab(EnemyType.RPG);
		init.enemyPrefabExploder = XmasEnemyPrefab(EnemyType.Exploder);
	}

	static GameObject XmasEnemyPrefab(EnemyType type)
	{
		GameObject go = EnemyPrefab(type);
		go.name = "XmasEnemy" + type;
		Transform spine = Utils.Find(go.transform, "spine.top");
		Obj("XmasHead", spine, typeof(MeshRenderer)).transform.localPosition = new Vector3(0, 1.2f, 0);
		return Engine.MakePrefab(go);
	}
}

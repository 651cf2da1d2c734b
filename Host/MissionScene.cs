// The mission scenes' shared pieces (ground, world bounds, town hall, tent, paths, wave spawner, GameInitializerScript) and the
// "Townhall" WAVES mission built from them. The player starts at (0, 0, 20) facing -z; the enemies come from -z to the door at z = 40.
using UnityEngine;
using UnityEngine.Headless;

public static partial class Scenes
{
	// The town hall defence: three paths to the door, waves of all three enemies, the supplies tent on the player's right.
	static void Townhall()
	{
		GameInitializerScript init = Level(GameMode.WAVES, ProtectMode.CIVILIANS);
		TownHall(init, new Vector3(0, 0, 40));
		// Facing -z, the player's right is -x, so x = -20 puts the tent on that side. Its drop
		// points land at (-12, 10, 26) and (-12, 10, 14).
		Tent(new Vector3(-20, 0, 20));
		// The front path runs along the crosshair's line (the camera sits 1.5 to the player's right), then past the player.
		WavePath front = Route("PathFront", new Vector3(-1.5f, 0, -50), new Vector3(-1.5f, 0, 5), new Vector3(-6, 0, 25));
		// The left and right paths mirror each other in x. They end 8 to either side of the door's
		// centre at x = 0, ten short of the door at z = 40.
		WavePath left = Route("PathLeft", new Vector3(-40, 0, -30), new Vector3(-20, 0, 10), new Vector3(-8, 0, 30));
		WavePath right = Route("PathRight", new Vector3(40, 0, -30), new Vector3(20, 0, 10), new Vector3(8, 0, 30));
		WavePath[] all = { front, left, right };
		// The last wave's six enemies span five spawn intervals: 5 × 1.5 = 7.5.
		Spawner(
			Wave(2, 2, all, EnemyType.AK47, EnemyType.Exploder, EnemyType.AK47),
			Wave(6, 2, all, EnemyType.RPG, EnemyType.Exploder, EnemyType.AK47, EnemyType.Exploder),
			Wave(8, 1.5f, all, EnemyType.AK47, EnemyType.AK47, EnemyType.Exploder, EnemyType.RPG, EnemyType.Exploder, EnemyType.AK47));
	}

	// A level's common part: the scene camera, the ground (layer 8, tag Terrain, top at y = 0), world bounds 100 away, the
	// player's start and the GameInitializerScript (system, persistent and win-sequence prefabs, a HUD config without town hall).
	public static GameInitializerScript Level(GameMode mode, ProtectMode protect)
	{
		MainCamera();
		GameObject ground = Obj("Terrain", null, typeof(BoxCollider));
		ground.tag = "Terrain";
		ground.layer = 8;
		BoxCollider box = (BoxCollider) ground.GetComponent(typeof(BoxCollider));
		// Centre -0.5 and height 1 put the top face at y = 0, the same ground height the physics
		// uses to stop movers.
		box.center = new Vector3(0, -0.5f, 0);
		box.size = new Vector3(400, 1, 400);
		for (int i = 0; i < 4; i++)
		{
			GameObject bound = Obj("WorldBounds" + i, null, typeof(BoxCollider));
			bound.tag = "WorldBounds";
			// Slabs sit at x = ±105 (i 0, 1) and z = ±105 (i 2, 3). At 10 thick their inner faces
			// are at 100, and at 220 long they cover the corners.
			bound.transform.position = new Vector3(i == 0 ? 105 : i == 1 ? -105 : 0, 10, i == 2 ? 105 : i == 3 ? -105 : 0);
			BoxCollider b = (BoxCollider) bound.GetComponent(typeof(BoxCollider));
			// Triggers, so they report movers rather than stop them.
			b.isTrigger = true;
			b.size = i < 2 ? new Vector3(10, 40, 220) : new Vector3(220, 40, 10);
		}
		Transform start = Obj("PlayerStart").transform;
		start.position = new Vector3(0, 0, 20);
		start.rotation = Quaternion.AngleAxis(180, Vector3.up);

		GameInitializerScript init = Add<GameInitializerScript>(Obj("GameInitializer"));
		init.persistentPrefab = PersistentPrefab();
		init.systemPrefab = SystemPrefab();
		init.winSequencePrefab = WinSequencePrefab();
		init.gameMode = mode;
		init.protectMode = protect;
		init.playerPosition = start;
		return init;
	}

	// The town hall at pos: the door (tag TownhallDoor, a collider) beside Target1-6 (where the enemies go as barricades fall),
	// /LevelData/TownHallDoor switching 6 barricade meshes, and the door's own and damage textures; sets the initializer's configs.
	public static Transform TownHall(GameInitializerScript init, Vector3 pos)
	{
		Transform hall = Obj("TownHall").transform;
		GameObject door = Obj("Door", hall, typeof(MeshRenderer), typeof(BoxCollider));
		door.tag = "TownhallDoor";
		BoxCollider box = (BoxCollider) door.GetComponent(typeof(BoxCollider));
		box.center = new Vector3(0, 2, 0);
		box.size = new Vector3(6, 4, 1);
		// With local z = i - 5, Target1 stands 4 in front of the door (toward the enemies),
		// Target5 in its plane and Target6 1 behind it.
		for (int i = 1; i <= 6; i++)
			Obj("Target" + i, hall).transform.localPosition = new Vector3(0, 0, i - 5);

		GameObject levelData = Obj("LevelData");
		GameObjectSwitcher switcher = Add<GameObjectSwitcher>(Obj("TownHallDoor", levelData.transform));
		switcher.meshes = new GameObject[6];
		for (int i = 0; i < 6; i++)
			switcher.meshes[i] = Obj("Barricade" + i, switcher.transform, typeof(MeshRenderer));
		hall.position = levelData.transform.position = pos;  // children keep their places relative to their parents

		init.townhallConfig.explodeTownhallPrefab = Effect("TownhallExplosion");
		// A material of its own, so giving it the door texture changes no other renderer.
		door.renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
		door.renderer.sharedMaterial.mainTexture = Art.Tex("townhallDoor");
		init.townhallConfig.texturedTownhallDoorObject = door;
		init.townhallConfig.townhallDamageTextures = new Texture2D[5];
		// Names run townhallDamage1 to townhallDamage5.
		for (int i = 0; i < 5; i++) init.townhallConfig.townhallDamageTextures[i] = Art.Tex("townhallDamage" + (i + 1));
		init.hudConfig.townHallTransform = hall;
		return hall;
	}

	// The supplies tent (tag Tent): coming within 10 calls the supplies; the plane drops the toolbox and the ammo 10 high,
	// on the tent's +x side (where a player coming from +x stands).
	public static TentScript Tent(Vector3 pos)
	{
		GameObject go = Obj("Tent");
		go.tag = "Tent";
		Sound(go, "tentRadio", 2, true);
		Obj("DropToolbox", go.transform).transform.localPosition = new Vector3(8, 10, 6);
		Obj("DropAmmo", go.transform).transform.localPosition = new Vector3(8, 10, -6);
		Transform hq = Obj("HQTent", go.transform, typeof(MeshRenderer)).transform;
		Obj("HQTentGreenLight", hq, typeof(MeshRenderer));
		Obj("HQTentRedLight", hq, typeof(MeshRenderer));
		go.transform.position = pos;
		TentScript tent = Add<TentScript>(go);
		tent.ammoPickupPrefab = PickupPrefab(PickupType.Ammo);
		tent.repairPickupPrefab = PickupPrefab(PickupType.Repair);
		tent.supportAircraftPrefab = SupportAircraftPrefab();
		return tent;
	}

	// A path root whose children are its nodes, in order; node 0 is the spawn point.
	public static WavePath Route(string name, params Vector3[] nodes)
	{
		GameObject go = Obj(name);
		for (int i = 0; i < nodes.Length; i++)
			Obj("Node" + i, go.transform).transform.position = nodes[i];
		return Add<WavePath>(go);
	}

	public static Wave Wave(float waitTime, float spawnInterval, WavePath[] paths, params EnemyType[] enemies)
	{
		Wave w = new Wave();
		w.waitTime = waitTime;
		w.spawnInterval = spawnInterval;
		w.paths = paths;
		w.enemies = enemies;
		return w;
	}

	public static WaveSpawner Spawner(params Wave[] waves)
	{
		WaveSpawner spawner = Add<WaveSpawner>(Obj("WaveSpawner"));
		spawner.waves = waves;
		return spawner;
	}
}

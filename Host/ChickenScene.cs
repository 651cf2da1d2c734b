// The "Chickens" CHICKENS mission: two groups of chickens on posts along the crosshair's line (the player starts at (0, 0, 20) facing -z),
// a few loose ones by the field; when the groups are shot the cut scene shows the boss landing at z = -20. The boss shoots from its
// two guns at the player's start and lays time eggs that it throws his way; its death wins. A windmill and a stream dress the farm.
using UnityEngine;
using UnityEngine.Headless;

public static partial class Scenes
{
	static void Chickens()
	{
		GameInitializerScript init = Level(GameMode.CHICKENS, ProtectMode.NONE);
		ChickenLevel level = Add<ChickenLevel>(Obj("ChickenLevel"));
		level.chickenGroups = new[] {
			ChickenGroup("ChickenGroupNear", new Vector3(-1.5f, 0, 8), new Vector3(-1.5f, 0, 2), new Vector3(-1.5f, 0, -4)),
			ChickenGroup("ChickenGroupFar", new Vector3(-1.5f, 0, -10), new Vector3(-1.5f, 0, -16)) };
		ChickenGroup("LooseChickens", new Vector3(-8, 0, 8), new Vector3(7, 0, 10), new Vector3(-7, 0, 0));
		level.chickenBoss = ChickenBoss(new Vector3(0, 0, -20));
		level.cutScenePrefab = CutScenePrefab(new Vector3(0, 0, -20));

		GameObject mill = Obj("Windmill", null, typeof(MeshRenderer));
		PropellerRotate blades = Add<PropellerRotate>(Obj("Blades", mill.transform, typeof(MeshRenderer)));
		blades.rotationAxis = Vector3.forward;
		blades.angleRotationSpeed = 90;
		blades.transform.localPosition = new Vector3(0, 12, -1);
		mill.transform.position = new Vector3(30, 0, -30);
		Add<TextureuvAnim>(Obj("Stream", null, typeof(MeshRenderer))).u = true;
	}

	// A group root; each chicken is root/<name>/ChickenFBX/ChickenMesh (tag Chicken, a box 1 wide around y = 3, where the shots fly).
	static GameObject ChickenGroup(string name, params Vector3[] places)
	{
		GameObject group = Obj(name);
		for (int i = 0; i < places.Length; i++)
		{
			GameObject root = Obj("Chicken" + (i + 1), group.transform);
			GameObject mesh = Obj("ChickenMesh", Obj("ChickenFBX", root.transform).transform, typeof(MeshRenderer), typeof(BoxCollider));
			mesh.tag = "Chicken";
			mesh.transform.localPosition = new Vector3(0, 3, 0);
			((BoxCollider) mesh.GetComponent(typeof(BoxCollider))).size = new Vector3(1, 1.2f, 1);
			Obj("Post", root.transform, typeof(MeshRenderer));
			root.transform.position = places[i];
		}
		return group;
	}

	static readonly string[] BossClips = { "Land", "Shoot", "Eggs", "Die", "Die TwitchLoop" };
	static readonly float[] BossLengths = { 1.5f, 10.5f, 6, 5, 3 };

	// The boss's clips (or a gun's copies of them), Land playing when it is switched on.
	static void BossAnimation(GameObject go)
	{
		AnimationClip[] clips = new AnimationClip[BossClips.Length];
		for (int i = 0; i < clips.Length; i++) clips[i] = new AnimationClip(BossClips[i], BossLengths[i]);
		clips[4].wrapMode = WrapMode.Loop;
		Anim(go, null, 0, true).clips = clips;
		go.animation.clip = clips[0];
	}

	// The boss at pos, facing +z, inactive until the chickens are dead: a body and a head (tag ChickenBoss), two guns that shoot along
	// their right axis (at the player's start), the egg spawner behind whose right axis points back and up (eggs are pushed along -right).
	static GameObject ChickenBoss(Vector3 pos)
	{
		GameObject boss = Obj("ChickenBoss");
		BossAnimation(boss);
		Sound(boss, "chickenBoss", 1, false);
		ChickenBossScript script = Add<ChickenBossScript>(boss);
		script.maxHealth = 2000;
		script.damageDoneByBullet = 2;
		script.shootEvery = 6;

		script.colliders = new[] { BossPart(boss, "Body", new Vector3(0, 4, 0), new Vector3(6, 8, 4), 1), BossPart(boss, "Head", new Vector3(0, 9.5f, 0), new Vector3(3, 3, 3), 2) };
		script.otherAnimatedObjects = script.bulletSpawners = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject gun = Obj(i == 0 ? "Gun_L" : "Gun_R", boss.transform, typeof(MeshRenderer));
			BossAnimation(gun);
			Obj("Blast", gun.transform, typeof(MeshRenderer));
			Vector3 at = new Vector3(i == 0 ? 2 : -2, 3, 2.5f);  // the boss is still at the origin
			gun.transform.position = at;
			at += pos;
			gun.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 20) - new Vector3(at.x, 0, at.z)) * Quaternion.AngleAxis(-90, Vector3.up);
			script.bulletSpawners[i] = gun;
		}
		GameObject barrel = Obj("Barrel", script.bulletSpawners[0].transform);
		barrel.transform.localPosition = new Vector3(-2, 0, 0);
		Add<ShowBoneXTransform>(barrel);
		Obj("DebugText", null, typeof(GUIText));

		script.eggSpawner = Obj("EggSpawner", boss.transform);
		script.eggSpawner.transform.position = new Vector3(0, 2, -2.5f);
		script.eggSpawner.transform.rotation = Quaternion.AngleAxis(90, Vector3.up) * Quaternion.AngleAxis(-45, Vector3.forward);
		script.eggSpawnParticles = Effect("EggSpawnParticles");
		script.chickenLandParticles = Effect("ChickenLandParticles");
		script.explodingEgg = EggPrefab();
		boss.transform.position = pos;
		Utils.SetActiveChecked(boss.transform, false);
		return boss;
	}

	static ColliderTuple BossPart(GameObject boss, string name, Vector3 center, Vector3 size, float bonus)
	{
		GameObject part = Obj(name, boss.transform, typeof(MeshRenderer), typeof(BoxCollider));
		part.tag = "ChickenBoss";
		BoxCollider box = (BoxCollider) part.GetComponent(typeof(BoxCollider));
		box.center = center;
		box.size = size;
		ColliderTuple t = new ColliderTuple();
		t.collider = box;
		t.bonusMultiplier = bonus;
		return t;
	}

	// The time egg: a body that the boss throws, its top (turned as imported, the countdown turns it about its own z), its bottom, the
	// trail that the ground wipes off, a fuse sound; its explosion pushes the bodies around.
	static GameObject EggPrefab()
	{
		GameObject egg = Obj("ExplodingEgg", null, typeof(Rigidbody), typeof(SphereCollider));
		egg.tag = "ChickenEgg";
		((Rigidbody) egg.GetComponent(typeof(Rigidbody))).mass = 1.5f;
		Sound(egg, "eggFuse", 1, true);
		Obj("ExplodingEggTop", egg.transform, typeof(MeshRenderer)).transform.localRotation = Quaternion.Euler(270, 0, 0);
		Obj("ExplodingEggBottom", egg.transform, typeof(MeshRenderer));
		Obj("CloacaPrutSliert", egg.transform, typeof(ParticleEmitter));
		ExplodingEggScript script = Add<ExplodingEggScript>(egg);
		script.playerSplashDamage = new[] { 15, 20, 25, 30 };
		script.enemySplashDamage = new[] { 15, 20, 25, 30 };
		GameObject splosion = Effect("EggSplosion");
		Add<ExplodeRigidBodies>(splosion);
		script.eggSplosion = Engine.MakePrefab(splosion);
		return Engine.MakePrefab(egg);
	}

	// The cut scene: a camera beside the landing place that moves in, then looks at it, while its own clip plays.
	static GameObject CutScenePrefab(Vector3 pos)
	{
		GameObject root = Obj("ChickenCutScene");
		Add<Transition>(root);
		Transform focus = Obj("Focus", root.transform).transform;
		focus.localPosition = new Vector3(0, 5, 0);
		GameObject cam = Obj("CutSceneCamera", root.transform, typeof(Camera));
		Anim(cam, "ChickenCutScene", 4, false);
		cam.transform.localPosition = new Vector3(12, 6, 30);
		CameraScript move = Add<CameraScript>(cam);
		move.action = CameraAction.MoveToTarget;
		move.target = focus;
		move.transformSpeed = 4;
		move.timer = 2;
		CameraScript look = Add<CameraScript>(cam);
		look.target = focus;
		look.timer = 2;
		root.transform.position = pos;
		return Engine.MakePrefab(root);
	}
}

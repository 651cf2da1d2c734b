// The game's prefabs, as the editor would have laid them out: FLSystem's "system" prefab and everything it points to (camera, player,
// enemies, weapons, effects, message, rocket, radio target, air support, clip, in-game menu), the pickups and the win sequence.
// Art is blank; sizes suit the engine's simple physics (characters 3.6 high, their body centre at y = 2 as the scripts aim).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

public static partial class Scenes
{
	static GameObject systemPrefab;

	// FLSystem with its particle emitters, FLHUD, ScoreSystem and the weapon descriptors, all on one object (built once).
	public static GameObject SystemPrefab()
	{
		if (systemPrefab) return systemPrefab;
		GameObject go = new GameObject("System");
		foreach (string e in new[] { "BulletGroundImpact", "BulletBloodImpact", "BulletWallImpact", "FootStepDust", "ShellEmitter", "ShotgunShellEmitter" })
			Obj(e, go.transform, typeof(ParticleEmitter));

		WeaponDescriptors weapons = (WeaponDescriptors) go.AddComponent(typeof(WeaponDescriptors));
		// Primary weapons first: the player starts with the first equipped one (a new player's rifle).
		string[] order = { "M4", "Shotgun", "Famas", "Sniper", "Pistol", "MAC10", "DualPistol", "DualMAC10", "RPG", "Radio", "Minigun" };
		weapons.modelWeaponDescriptors = new ModelWeaponDescriptor[order.Length];
		weapons.weaponHUDDefs = new WeaponHUDDef[order.Length];
		weapons.menuWeaponDescriptors = new MenuWeaponDescriptor[0];
		for (int i = 0; i < order.Length; i++)
		{
			weapons.modelWeaponDescriptors[i] = WeaponModel(order[i]);
			WeaponHUDDef hud = new WeaponHUDDef();
			hud.name = order[i];
			hud.weaponSpacer = new Vector2(-20, -20);
			hud.ammoSpacer = hud.clipSpacer = new Vector2(20, 20);
			hud.ammoSize = new Vector2(8, 2);
			hud.weaponRect = new Rect(1200, 600, 300, 120);
			weapons.weaponHUDDefs[i] = hud;
		}

		FLSystem sys = Add<FLSystem>(go);
		sys.weaponDescriptors = weapons;
		sys.explodeEnemy = Effect("EnemyExplosion");
		sys.explodeRPG = Effect("RPGExplosion");
		sys.airraidExplosion = Effect("AirraidExplosion");
		sys.explodeMinefield = Effect("MinefieldExplosion");
		sys.playerLevelUp = Effect("PlayerLevelUp");
		sys.bloodBlastPrefab = Effect("BloodBlast");
		sys.chickenExplodePrefab = Effect("ChickenExplosion");
		sys.headExplodePrefab = Effect("HeadExplosion");
		sys.shotgunKillPrefab = Effect("ShotgunKill");
		sys.enemyPrefabAK47 = EnemyPrefab(EnemyType.AK47);
		sys.enemyPrefabRPG = EnemyPrefab(EnemyType.RPG);
		sys.enemyPrefabExploder = EnemyPrefab(EnemyType.Exploder);
		sys.rocketPrefab = RocketPrefab();
		sys.radioTargetPrefab = RadioTargetPrefab();
		sys.airsupportPrefab = AirSupportPrefab();
		sys.messagePrefab = MessagePrefab();
		sys.ingameMenuPrefab = IngameMenuPrefab();
		sys.clipPrefab = ClipPrefab();
		sys.playerPrefab = PlayerPrefab();
		sys.cameraPrefab = CameraPrefab();

		FLHUD flhud = (FLHUD) Wire(go.AddComponent(typeof(FLHUD)));
		flhud.hudTexture = Art.Tex("hudTexture", 2048, 1024);
		flhud.bucketTexture = Art.Tex("bucketTexture", 512, 512);
		flhud.sniperScopeTexture = Art.Tex("sniperScopeTexture", 1024, 1024);
		string[] langs = { "EN", "DE" };
		flhud.endMessageDescs.langEndMessageDescriptors = new LangEndMessageDescriptor[langs.Length];
		for (int i = 0; i < langs.Length; i++)
		{
			LangEndMessageDescriptor d = flhud.endMessageDescs.langEndMessageDescriptors[i] = new LangEndMessageDescriptor();
			d.lang = langs[i];
			d.endMessageTexture = Art.Tex("endMessages-" + langs[i], 512, 512);
		}
		Add<ScoreSystem>(go);
		return systemPrefab = Engine.MakePrefab(go);
	}

	// An effect that plays its sound and particles and removes itself after a few seconds.
	public static GameObject Effect(string name)
	{
		GameObject go = Obj(name, null, typeof(ParticleEmitter));
		Sound(go, name, 1, false);
		FadeOutPrefab fade = Add<FadeOutPrefab>(go);
		fade.startFade = 3;
		fade.endFade = 3.5f;
		return Engine.MakePrefab(go);
	}

	static AudioSource Sound(GameObject go, string clip, float length, bool loop)
	{
		AudioSource a = (AudioSource) go.AddComponent(typeof(AudioSource));
		a.clip = Art.Clip(clip, length);
		a.loop = loop;
		return a;
	}

	static Animation Anim(GameObject go, string defaultClip, float length, bool play)
	{
		Animation a = (Animation) go.AddComponent(typeof(Animation));
		a.playAutomatically = play;
		if (defaultClip != null) a.clip = new AnimationClip(defaultClip, length);
		a.clips = a.clip != null ? new[] { a.clip } : new AnimationClip[0];
		return a;
	}

	// A camera tagged MainCamera, with its shake clips and the (disabled) night vision effects.
	public static GameObject CameraPrefab()
	{
		GameObject go = Obj("GameCamera", null, typeof(Camera), typeof(AudioListener));
		go.tag = "MainCamera";
		Anim(go, null, 0, false).clips = new[] { new AnimationClip("CamShake", 0.2f), new AnimationClip("CamShakeSniper", 0.4f) };
		((Behaviour) go.AddComponent(typeof(NoiseEffect))).enabled = false;
		((Behaviour) go.AddComponent(typeof(ColorCorrectionEffect))).enabled = false;
		return Engine.MakePrefab(go);
	}

	static readonly string[] MoveClips = { "_Stand", "_RunForward", "_RunBackward", "_StrafeLeft", "_StrafeRight", "_TurnLeft", "_TurnRight", "_Jump", "_Land", "_Shoot", "_Reload" };
	static readonly float[] MoveLengths = { 1, 0.66f, 0.66f, 0.66f, 0.66f, 0.5f, 0.5f, 0.6f, 0.3f, 0.2f, 1 };
	static readonly string[] BodyClips = { "HitLeft", "HitRight", "HitBackLeft", "HitBackRight", "HitBackHead", "DiePullBackwards", "DieFallOnKnees", "DieFlyBackwards", "DieSpinRight" };

	// A character model node: an Animation with the clips of the given weapon animations (no default clip), the armature with both
	// hands ("_L" holds the right weapon), and a skinned mesh.
	static Transform Model(string name, Transform parent, params string[] weaponAnimations)
	{
		GameObject model = Obj(name, parent);
		List<AnimationClip> clips = new List<AnimationClip>();
		foreach (string w in weaponAnimations)
			for (int i = 0; i < MoveClips.Length; i++) clips.Add(new AnimationClip(w + MoveClips[i], MoveLengths[i]));
		foreach (string c in BodyClips) clips.Add(new AnimationClip(c, c.StartsWith("Die") ? 1.5f : 0.3f));
		Anim(model, null, 0, false).clips = clips.ToArray();

		Transform t = Obj("PlayerArmature", model.transform).transform;
		t = Obj("master", t).transform;
		t = Obj("spinebase", t).transform;
		t.localPosition = new Vector3(0, 1.6f, 0);
		Transform spine = Obj("spine.top", t).transform;
		spine.localPosition = new Vector3(0, 0.6f, 0);
		foreach (string side in new[] { "L", "R" })
		{
			t = Obj("Shoulder_" + side, spine).transform;
			t.localPosition = new Vector3(side == "L" ? 0.4f : -0.4f, 0, 0);
			t = Obj("arm.upper_" + side, t).transform;
			t.localPosition = Vector3.zero;  // a new child keeps its world place (the origin) when parented
			t = Obj("arm.lower_" + side, t).transform;
			t.localPosition = new Vector3(0, 0, 0.3f);
			t = Obj("hand_" + side, t).transform;
			t.localPosition = new Vector3(0, 0, 0.3f);
		}
		return model.transform;
	}

	static void Capsule(GameObject go, float radius)
	{
		CharacterController cc = (CharacterController) go.AddComponent(typeof(CharacterController));
		cc.height = 3.6f;
		cc.radius = radius;
		cc.center = new Vector3(0, 1.8f, 0);
	}

	// The player: tag Player on layer 11 (its own bullets skip it), the controller scripts, an AudioSource, the dressed soldier model.
	public static GameObject PlayerPrefab()
	{
		GameObject go = Obj("Player");
		go.tag = "Player";
		go.layer = 11;
		Capsule(go, 0.6f);
		Add<ThirdPersonController>(go);
		Add<ThirdPersonPlayerAnimation>(go);
		Add<PlayerWeaponSystem>(go);
		go.AddComponent(typeof(AudioSource));
		Character(Model("PlayerCharacterFBX", go.transform, Weapons));
		return Engine.MakePrefab(go);
	}

	static readonly string[] EnemyModels = { "EnemyOfficerFBX", "EnemyCommandoFBX", "EnemyGruntFBX" };
	static readonly string[] EnemyWeapons = { "AK47", "RPG", "Pistol" };

	// An enemy of the given type; its CharacterController is the collider that bullets hit (above y = 2 is the head).
	// To add parts (e.g. an XmasHead), add them under the returned root and call Engine.MakePrefab(root) again.
	public static GameObject EnemyPrefab(EnemyType type)
	{
		int i = (int) type;
		GameObject go = Obj("Enemy" + type);
		go.tag = "Enemy";
		Capsule(go, 0.5f);
		EnemyScript enemy = Add<EnemyScript>(go);
		enemy.enemyType = type;
		enemy.runSpeed = 6;
		enemy.headlessMesh = new Mesh();
		enemy.modelWeaponDescriptor = WeaponModel(EnemyWeapons[i]);
		Transform model = Model(EnemyModels[i], go.transform, EnemyWeapons[i]);
		SkinnedMeshRenderer mesh = (SkinnedMeshRenderer) Obj("Mesh", model, typeof(SkinnedMeshRenderer)).GetComponent(typeof(SkinnedMeshRenderer));
		mesh.sharedMaterial = new Material(Shader.Find("Diffuse"));
		return Engine.MakePrefab(go);
	}

	// A weapon's model descriptor (animations named after the weapon) with its prefab and blank sounds.
	public static ModelWeaponDescriptor WeaponModel(string name)
	{
		ModelWeaponDescriptor d = Art.Fill(new ModelWeaponDescriptor());
		d.name = d.animationName = name;
		d.prefab = WeaponPrefab(name);
		return d;
	}

	// The weapon node N (a dual weapon's is the single weapon's name) with a renderer, NNozzle, NShellEmitter, NBlast and the parts
	// that the RPG, Minigun and Shotgun scripts animate.
	static GameObject WeaponPrefab(string name)
	{
		string n = name == "DualPistol" ? "Pistol" : name == "DualMAC10" ? "MAC10" : name;
		GameObject root = Obj(name + "Model");
		GameObject node = Obj(n, root.transform, typeof(MeshRenderer));
		Obj(n + "Nozzle", node.transform).transform.localPosition = new Vector3(0, 0, 0.6f);
		Obj(n + "ShellEmitter", node.transform);
		Obj(n + "Blast", node.transform, typeof(MeshRenderer)).transform.localPosition = new Vector3(0, 0, 0.6f);
		if (n == "RPG")
		{
			Anim(node, null, 0, false);
			foreach (string part in new[] { "RPGCapBack", "RPGCapFront", "RPGGliders" })
				Anim(Obj(part, node.transform, typeof(MeshRenderer)), part + "Flap", 0.3f, false);
		}
		else if (n == "Minigun")
			Anim(Obj("Minigun_barrel", node.transform, typeof(MeshRenderer)), null, 0, false).clips =
				new[] { new AnimationClip("start", 0.357f), new AnimationClip("shoot", 0.1f), new AnimationClip("stop", 0.533f) };
		else if (n == "Shotgun")
			Anim(Obj("ShotgunReload", node.transform, typeof(MeshRenderer)), "ShotgunReload", 0.5f, false);
		return Engine.MakePrefab(root);
	}

	// Moved by a constant forward force; explodes on its first collision.
	public static GameObject RocketPrefab()
	{
		GameObject go = Obj("Rocket", null, typeof(MeshRenderer));
		Rigidbody body = (Rigidbody) go.AddComponent(typeof(Rigidbody));
		body.useGravity = false;
		((SphereCollider) go.AddComponent(typeof(SphereCollider))).radius = 0.2f;
		((ConstantForce) go.AddComponent(typeof(ConstantForce))).relativeForce = new Vector3(0, 0, 60);
		Add<RocketScript>(go);
		Obj("SmokeTrail", go.transform, typeof(ParticleEmitter));
		return Engine.MakePrefab(go);
	}

	public static GameObject RadioTargetPrefab()
	{
		GameObject go = Obj("RadioTarget", null, typeof(MeshRenderer));
		Anim(go, "RadioTargetAcquired", 1, false);
		return Engine.MakePrefab(go);
	}

	// The bomber: its default clip is longer than the bomb drop (3.57 s), whose end removes it.
	public static GameObject AirSupportPrefab()
	{
		GameObject go = Obj("AirSupport");
		Obj("Bomber", go.transform, typeof(MeshRenderer));
		Anim(go, "AirSupport", 4.5f, true);
		Add<BomberScript>(go);
		return Engine.MakePrefab(go);
	}

	// The supplies plane that flies over the tent.
	public static GameObject SupportAircraftPrefab()
	{
		GameObject go = Obj("SupportAircraft");
		Obj("Plane", go.transform, typeof(MeshRenderer));
		Anim(go, "SupportAircraft", 5, true);
		FadeOutPrefab fade = Add<FadeOutPrefab>(go);
		fade.startFade = 5;
		fade.endFade = 5.5f;
		return Engine.MakePrefab(go);
	}

	public static GameObject MessagePrefab()
	{
		GameObject go = Obj("Message");
		MessageScript message = Add<MessageScript>(go);
		message.skin = new GUISkin();
		GUIStyle window = new GUIStyle();
		window.name = "messageWindow";
		message.skin.customStyles = new[] { window };
		return Engine.MakePrefab(go);
	}

	// IngameMenu with its (disabled) HelpMenu and OptionsMenu and their config scripts.
	public static GameObject IngameMenuPrefab()
	{
		GameObject go = Obj("IngameMenu");
		Wire(go.AddComponent(typeof(IngameMenu)));
		((Behaviour) Wire(go.AddComponent(typeof(HelpMenu)))).enabled = false;
		((Behaviour) Wire(go.AddComponent(typeof(OptionsMenu)))).enabled = false;
		((HelpMenuConfigScript) go.GetComponent(typeof(HelpMenuConfigScript))).config.langHelpMenuDescriptors = new[] { HelpPages("EN"), HelpPages("DE") };
		return Engine.MakePrefab(go);
	}

	// A dual weapon's ejected clip.
	public static GameObject ClipPrefab()
	{
		GameObject go = Obj("Clip", null, typeof(MeshRenderer), typeof(Rigidbody));
		((BoxCollider) go.AddComponent(typeof(BoxCollider))).size = new Vector3(0.1f, 0.2f, 0.05f);
		Add<FadeOutPrefab>(go);
		return Engine.MakePrefab(go);
	}

	// An ammo crate or a toolbox: tag Pickup, a solid box the player runs into, a body that falls where the tent drops it.
	public static GameObject PickupPrefab(PickupType type)
	{
		GameObject go = Obj(type == PickupType.Ammo ? "AmmoPickup" : "ToolboxPickup", null, typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider));
		go.tag = "Pickup";
		Add<PickupScript>(go).pickupType = type;
		return Engine.MakePrefab(go);
	}

	// The win sequence: a camera and an animation that the game waits for.
	public static GameObject WinSequencePrefab()
	{
		GameObject go = Obj("WinSequence", null, typeof(Camera), typeof(AudioListener));
		Anim(go, "WinSequence", 10, true);
		return Engine.MakePrefab(go);
	}
}

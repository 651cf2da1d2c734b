// The scenes and prefabs, built in code as the Unity editor would have laid them out; art is blank placeholders (Art).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Headless;

public static partial class Scenes
{
	/// <summary>
	/// Cache for PersistentPrefab; Panic, Menu and Score all receive this one prefab during the
	/// process.
	/// </summary>
	static GameObject persistentPrefab;

	// Points the engine at the data folder and the prefs file and registers every scene.
	public static void Setup(string dataPath, string prefsPath)
	{
		// Set before any scene is built, since PersistentPrefab reads settings.txt from
		// Application.dataPath.
		Application.dataPath = dataPath;
		PlayerPrefs.FilePath = prefsPath;
		// Each name maps to the method that builds that scene; the names must match the
		// MissionScenes values and the scenes that Program loads.
		Engine.RegisterScene("Preloader", Preloader);
		Engine.RegisterScene("Panic", Panic);
		Engine.RegisterScene("Menu", Menu);
		Engine.RegisterScene("Townhall", Townhall);
		Engine.RegisterScene("Bus", Bus);
		Engine.RegisterScene("Chickens", Chickens);
		Engine.RegisterScene("Xmassacre", Xmassacre);
		Engine.RegisterScene("Score", Score);
	}

	public static GameObject Obj(string name, Transform parent = null, params Type[] components)
	{
		// The components are added by the constructor; objects start at the origin, so a child
		// sits at local zero until its localPosition is set.
		GameObject go = new GameObject(name, components);
		if (parent) go.transform.parent = parent;
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		// Every component added this way passes through Art.Fill before it is returned, already
		// cast to T.
		return Art.Fill((T) go.AddComponent(typeof(T)));
	}

	static void MainCamera()
	{
		// Tagged MainCamera for the non-game scenes; the game scenes use CameraPrefab instead.
		GameObject cam = Obj("Main Camera", null, typeof(Camera), typeof(AudioSource), typeof(AudioListener));
		cam.tag = "MainCamera";
	}

	static void Preloader()
	{
		MainCamera();
		Add<PreloaderScript>(Obj("Preloader"));
	}

	static void Panic()
	{
		MainCamera();
		Add<PanicScript>(Obj("Panic")).persistentPrefab = PersistentPrefab();
	}

	// The hub's prefab: Persistent with the network client, platform, music, menu configs and sound banks on one object.
	public static GameObject PersistentPrefab()
	{
		// Unity truthiness, so a destroyed prefab is rebuilt rather than returned.
		if (persistentPrefab) return persistentPrefab;
		GameObject go = new GameObject("Persistent");

		NetworkClientSteam nwc = Add<NetworkClientSteam>(go);
		string settings = Path.Combine(Application.dataPath, "settings.txt");
		// settings.txt is optional; without it settingsData stays as Art.Fill left it.
		if (File.Exists(settings))
		{
			nwc.settingsData = new TextAsset();
			nwc.settingsData.text = File.ReadAllText(settings);
		}
		MissionDescriptors missions = Add<MissionDescriptors>(go);
		Missions(missions);
		// Missions are built first so that PlatformSteam gets the filled descriptors.
		Add<PlatformSteam>(go).missionDescriptors = missions;
		Add<PlatformPluginSteam>(go);

		Add<AudioSource>(go);
		Add<AudioSource>(go);
		MusicScript music = Add<MusicScript>(go);
		string[] tracks = { "Title", "Danger", "Messy", "Attack", "Win", "Lose", "Xmas" };
		// One MusicDesc per track name, each with a single 60-second clip.
		music.tryme = new MusicDesc[tracks.Length];
		for (int i = 0; i < tracks.Length; i++)
		{
			music.tryme[i] = new MusicDesc();
			music.tryme[i].name = tracks[i];
			music.tryme[i].clips = new AudioClip[] { Art.Clip(tracks[i], 60) };
			music.tryme[i].indices = new int[] { 1, -1 };  // 1-based clip numbers; a negative one loops back
		}

		Add<MissionBaseMenuConfig>(go);
		Add<MenuSounds>(go);
		Add<ScoreSounds>(go);
		Add<GameSounds>(go);

		// Added without Add, so Art.Fill reaches Persistent only at the end, after its descriptor
		// fields have been assigned.
		Persistent persistent = (Persistent) go.AddComponent(typeof(Persistent));
		persistent.menuConfig = Add<MenuConfig>(go);
		persistent.popupConfig = Add<PopupConfig>(go);
		persistent.modelOutfitDescriptors = Add<ModelOutfitDescriptors>(go);
		Outfits(persistent.modelOutfitDescriptors);
		persistent.languageDescs = Add<LanguageDescs>(go);
		// English and German, matching the EN and DE help pages and end messages.
		persistent.languageDescs.languageDescriptors = new LanguageDescriptor[] { Language("English", "EN"), Language("Deutsch", "DE") };
		Art.Fill(persistent);

		persistentPrefab = Engine.MakePrefab(go);
		return persistentPrefab;
	}

	static LanguageDescriptor Language(string name, string iso)
	{
		LanguageDescriptor l = new LanguageDescriptor();
		l.language = name;
		l.isoLanguageName = iso;
		// The flag texture is named after the ISO code, e.g. "flag-DE".
		l.menuTexture = Art.Tex("flag-" + iso);
		return l;
	}

	// The missions the menu offers, in campaign order: name (the leaderboard key and gameID), scene, endless, duration choice.
	public static readonly string[] MissionNames = { "TOWNHALL", "BUS", "CHICKENS", "XMASSACRE" };
	/// <summary>
	/// Parallel to MissionNames by index: MissionNames[i] is played in MissionScenes[i].
	/// </summary>
	static readonly string[] MissionScenes = { "Townhall", "Bus", "Chickens", "Xmassacre" };

	/// <summary>
	/// For i = 0: name TOWNHALL, scene Townhall, order 1, description key
	/// "MISSION_TOWNHALL_DESCRIPTION", story keys and textures numbered 1 and 2. Only TOWNHALL
	/// supports endless; TOWNHALL and XMASSACRE let the player choose the duration.
	/// </summary>
	static void Missions(MissionDescriptors m)
	{
		m.missionDescriptors = new MissionDescriptor[MissionNames.Length];
		for (int i = 0; i < MissionNames.Length; i++)
		{
			MissionDescriptor d = Art.Fill(new MissionDescriptor());
			d.name = MissionNames[i];
			d.gameSceneName = MissionScenes[i];
			// Orders are 1-based, so CHICKENS is 3 and XMASSACRE 4, which puts XMASSACRE after the
			// campaign's last mission.
			d.order = i + 1;
			d.menuDescription = "MISSION_" + d.name + "_DESCRIPTION";
			d.menuStoryDescriptions = new string[] { "MISSION_" + d.name + "_STORY_1", "MISSION_" + d.name + "_STORY_2" };
			d.menuStoryTextures = new Texture2D[] { Art.Tex(d.name + "-story-1"), Art.Tex(d.name + "-story-2") };
			d.supportsEndless = d.name == "TOWNHALL";
			d.canChooseDuration = d.name == "TOWNHALL" || d.name == "XMASSACRE";
			m.missionDescriptors[i] = d;
		}
		m.lastCampaignMission = 3;  // compared with highest_mission_finished, an order: the campaign ends with CHICKENS
		m.threatLevelOptions = new TextPickerOption[4];
		for (int i = 0; i < 4; i++)
			m.threatLevelOptions[i] = Option(((Difficulty) i).ToString(), "MENU_MISSION_SETUP_THREAT_LEVEL_", "");
		string[] minutes = { "1", "5", "10", "20", MissionSetupMenu.DURATION_ENDLESS };
		m.durationOptions = new TextPickerOption[minutes.Length];
		for (int i = 0; i < minutes.Length; i++)
			m.durationOptions[i] = i < minutes.Length - 1 ? Option(minutes[i], "", "MINUTES") : Option(minutes[i], "MENU_MISSION_SETUP_DURATION_", "");
		// Index 2 selects "10" minutes.
		m.defaultSelectedDurationOption = 2;
	}

	static TextPickerOption Option(string value, string prefix, string postfix)
	{
		TextPickerOption o = new TextPickerOption();
		o.@string = value;
		o.stringTranslationPrefix = prefix;
		o.postfix = postfix;
		// A postfix translation prefix is set only when there is a postfix.
		o.postFixTranslationPrefix = postfix.Length > 0 ? "MENU_MISSION_SETUP_" : "";
		o.color = Color.white;
		return o;
	}

	// The outfit models that match settings.txt's outfit definitions (and the strap some accessories need).
	static void Outfits(ModelOutfitDescriptors d)
	{
		d.skins = Models<ModelOutfitSkin>(OutfitNames[0], OutfitType.SKIN);
		d.outfits = Models<ModelOutfitOutfit>(OutfitNames[1], OutfitType.OUTFIT);
		d.helmets = Models<ModelOutfitHelmet>(OutfitNames[2], OutfitType.HELMET);
		// The accessory models hold the four buyable names plus STRAP, which the menu does not
		// offer.
		string[] accessories = new string[OutfitNames[3].Length + 1];
		OutfitNames[3].CopyTo(accessories, 0);
		accessories[accessories.Length - 1] = "STRAP";
		d.accessories = Models<ModelOutfitAccessory>(accessories, OutfitType.ACCESSORY);
		foreach (ModelOutfitAccessory a in d.accessories)
		{
			// Each accessory gets its own prefab, a bare object with a MeshRenderer named after
			// it.
			a.gameObject = Engine.MakePrefab(new GameObject(a.name, typeof(MeshRenderer)));
			// Only HEADSET attaches to the head; the others, STRAP included, attach to the helmet,
			// and only NIGHTVISION needs the strap.
			a.attachPoint = a.name == "HEADSET" ? AccessoryAttachPoint.HEAD : AccessoryAttachPoint.HELMET;
			a.needsStrap = a.name == "NIGHTVISION";
		}
	}

	/// <summary>
	/// Builds one Art.Fill'd model per name, in the given order, all of the one outfit type.
	/// </summary>
	static T[] Models<T>(string[] names, OutfitType type) where T : ModelOutfit, new()
	{
		T[] models = new T[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			models[i] = Art.Fill(new T());
			models[i].name = names[i];
			models[i].type = type;
		}
		return models;
	}
}

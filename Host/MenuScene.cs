// The Menu scene: FLMenu with MainMenu and every sub-menu (disabled), the language popup, their config scripts, the character preview.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The menu's weapon order, which sizes and fills menuWeaponDescriptors below; PlayerPrefab
	/// also passes it to Model, so the player model gets each of these weapons' eleven movement
	/// clips.
	/// </summary>
	public static readonly string[] Weapons = { "Pistol", "M4", "MAC10", "Shotgun", "DualPistol", "Famas", "DualMAC10", "Sniper", "Minigun", "RPG", "Radio" };
	/// <summary>
	/// Rows by outfit type: 0 skins, 1 outfits, 2 helmets, 3 accessories; both Menu and Outfits
	/// build from these rows, so buyable and model descriptors share names.
	/// </summary>
	static readonly string[][] OutfitNames = {
		new string[] { "ROOKIE", "VETERAN", "WARPAINT" },
		new string[] { "WOODLAND", "DESERT", "URBAN", "ARCTIC" },
		new string[] { "STEEL_HELMET", "KEVLAR_HELMET", "BERET" },
		new string[] { "GOGGLES", "HEADSET", "NIGHTVISION" } };

	/// <summary>
	/// The background node carries the character preview; the sub-menus go on one object disabled,
	/// and MainMenu is the only one left enabled.
	/// </summary>
	static void Menu()
	{
		MainCamera();
		GameObject background = Obj("MenuPrefab");
		Obj("Menu_FBX", background.transform, typeof(MeshRenderer));
		Character(background.transform);
		Obj("CharacterCamera", null, typeof(Camera), typeof(RenderTextureCamera));

		GameObject go = new GameObject("Menu");
		// Each Wire call reuses a config or descriptor component already on the object, so menus
		// that need the same component type share one.
		Type[] menus = { typeof(MissionSetupMenu), typeof(CharacterMenu), typeof(WeaponBuyMenu), typeof(HighscoreMenu), typeof(HelpMenu), typeof(OptionsMenu), typeof(StoryMenu) };
		foreach (Type t in menus)
			((Behaviour) Wire(go.AddComponent(t))).enabled = false;
		Wire(go.AddComponent(typeof(MainMenu)));
		((MainMenuConfigScript) go.GetComponent(typeof(MainMenuConfigScript))).config.quitButtonRect = new Rect(604, 4, 32, 32);
		Wire(go.AddComponent(typeof(LanguagePopup)));
		LanguagePopupConfig language = ((LanguagePopupConfigScript) go.GetComponent(typeof(LanguagePopupConfigScript))).config;
		language.backButtonRect = new Rect(40, 120, 80, 30);
		language.saveButtonRect = new Rect(170, 120, 80, 30);

		// Fetched, not added: it is only present if Wire attached it for one of the scripts above,
		// otherwise this is null.
		WeaponDescriptors weapons = (WeaponDescriptors) go.GetComponent(typeof(WeaponDescriptors));
		weapons.menuWeaponDescriptors = new MenuWeaponDescriptor[Weapons.Length];
		for (int i = 0; i < Weapons.Length; i++)
		{
			MenuWeaponDescriptor d = Art.Fill(new MenuWeaponDescriptor());
			d.name = Weapons[i];
			// Every weapon gets accuracy and damage 50 and a 30-round clip.
			d.accuracy = d.damage = 50;
			d.clipSize = 30;
			weapons.menuWeaponDescriptors[i] = d;
		}
		MenuOutfitDescriptors outfits = (MenuOutfitDescriptors) go.GetComponent(typeof(MenuOutfitDescriptors));
		// rows[type] has as many entries as OutfitNames[type], e.g. rows[1] holds WOODLAND,
		// DESERT, URBAN and ARCTIC.
		BuyableMenuDescriptor[][] rows = new BuyableMenuDescriptor[4][];
		for (int type = 0; type < 4; type++)
		{
			rows[type] = new BuyableMenuDescriptor[OutfitNames[type].Length];
			for (int i = 0; i < rows[type].Length; i++)
			{
				rows[type][i] = Art.Fill(new BuyableMenuDescriptor());
				rows[type][i].name = OutfitNames[type][i];
			}
		}
		outfits.menuSkinDescriptors = rows[0];
		outfits.menuOutfitDescriptors = rows[1];
		outfits.menuHelmetDescriptors = rows[2];
		outfits.menuAccessoryDescriptors = rows[3];

		HelpMenuConfig help = ((HelpMenuConfigScript) go.GetComponent(typeof(HelpMenuConfigScript))).config;
		// EN and DE pages, the same two languages IngameMenuPrefab gives its help menu.
		help.langHelpMenuDescriptors = new LangHelpMenuDescriptor[] { HelpPages("EN"), HelpPages("DE") };
		HighscoreLayout(((HighscoreMenuConfigScript) go.GetComponent(typeof(HighscoreMenuConfigScript))).config);

		FLMenu menu = Add<FLMenu>(go);
		// PersistentPrefab is cached, so this is the same prefab that Panic and Score use.
		menu.persistentPrefab = PersistentPrefab();
		menu.wobbleTransform = background.transform;
	}

	static LangHelpMenuDescriptor HelpPages(string lang)
	{
		LangHelpMenuDescriptor l = new LangHelpMenuDescriptor();
		l.lang = lang;
		l.descs = new HelpMenuDescriptor[3];
		for (int i = 0; i < 3; i++)
		{
			l.descs[i] = new HelpMenuDescriptor();
			l.descs[i].title = "MENU_HELP_PAGE_" + (i + 1);
			l.descs[i].texture = Art.Tex("help-" + lang + "-" + (i + 1), 512, 256);
		}
		return l;
	}

	// Gives a script its config scripts and descriptor components (added beside it) and blank art; returns it.
	static Component Wire(Component c)
	{
		// Art.Fill runs first; the loop then fills only public fields whose type derives from
		// MonoBehaviour and that are still null.
		Art.Fill(c);
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// The cast to UnityEngine.Object makes a null or destroyed value count as unset;
			// fields that are already set are left alone.
			if (!typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) || (UnityEngine.Object) f.GetValue(c)) continue;
			Component part = c.GetComponent(f.FieldType);
			// A component added here gets Art.Fill but not Wire, so its own script-typed fields
			// are not wired.
			if (!part) part = Art.Fill(c.gameObject.AddComponent(f.FieldType));
			f.SetValue(c, part);
		}
		return c;
	}

	// A soldier model that CustomizeCharacter dresses: skin, cloth, kevlar and boots on one mesh, a helmet, a head.
	static GameObject Character(Transform parent)
	{
		GameObject root = Obj("Character", parent);
		GameObject body = Obj("Soldier", root.transform, typeof(CustomizeCharacter));
		SkinnedMeshRenderer smr = (SkinnedMeshRenderer) Obj("Mesh", body.transform, typeof(SkinnedMeshRenderer)).GetComponent(typeof(SkinnedMeshRenderer));
		// One Diffuse material per slot of the one mesh, four in all.
		smr.sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
		Obj("head", root.transform);
		// The Helmet renderer sits under a PlayerHelmet node, both under the root beside the head.
		Obj("Helmet", Obj("PlayerHelmet", root.transform).transform, typeof(MeshRenderer));
		return root;
	}
}

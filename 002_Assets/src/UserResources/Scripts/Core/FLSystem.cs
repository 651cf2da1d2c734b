/*
 * Runs one match as a scene-wide singleton. It checks its prefabs, builds the camera, player and
 * town hall, then each frame drives the match clock, the civilian countdown and the pause menu.
 * Bullet hits and splash damage are sorted by tag and passed on to enemies, the chicken boss,
 * eggs, chickens, footballs or the town hall door. The door steps through states 0 to 5, and
 * civilians can only be lost once all barricades have fallen. SetEndSequenceMode ends the match
 * once: it scores, reports to the network client and starts the win or lose coroutine, which ends
 * in NextScene. Bootstrap must be used to create it, because Init needs Awake to have set the
 * singleton first.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Singleton controller for a match; all gameplay systems reach it through GetInstance.
/// </summary>
[Serializable]
public class FLSystem : MonoBehaviour
{
    public static float exploderApproachTownhallRadius = 50f;
    /// <summary>
    /// This is static, so its value survives from one match to the next; Awake resets it to true
    /// for each new match.
    /// </summary>
    public static bool allowWeaponSwitch = true;
    public static float playerGravity = -20f;
    public static float playerJumpSpeed = 8;
    /// <summary>
    /// End-sequence modes. endSequenceMode starts as ESM_INGAME, and SetEndSequenceMode switches it
    /// away from that only once.
    /// </summary>
    public static int ESM_INGAME = 0;
    public static int ESM_EXIT = 1;
    public static int ESM_WON = 2;
    public static int ESM_LOST = 3;
    /// <summary>
    /// Indices into particleEmitters. They must match the order of the array built in
    /// InitParticleEmitters.
    /// </summary>
    public static int EMIT_TERRAINIMPACT = 0;
    public static int EMIT_BLOODIMPACT = 1;
    public static int EMIT_WALLIMPACT = 2;
    public static int EMIT_FOOTSTEPCLOUD = 3;
    public static int EMIT_SHELL = 4;
    public static int EMIT_SHOTGUNSHELL = 5;
    public static int SHELL_NORMAL = EMIT_SHELL;
    public static int SHELL_SHOTGUN = EMIT_SHOTGUNSHELL;
    /// <summary>
    /// Frame number of the last Log call, used to clear the debug text once per frame.
    /// </summary>
    private static int lastFrame = 0;
    /// <summary>
    /// Damage types passed to ApplySplashDamage. DMG_SPLASH_RADIO cuts chicken boss damage to one
    /// eighth, and DMG_SPLASH_EGG leaves eggs in the blast unexploded.
    /// </summary>
    public static int DMG_SPLASH_RPG = 1;
    public static int DMG_SPLASH_RADIO = 2;
    public static int DMG_SPLASH_DYNAMITE = 3;
    public static int DMG_BULLET = 4;
    public static int DMG_SPLASH_EGG = 5;
    public GameObject explodeEnemy;
    public GameObject explodeRPG;
    public GameObject airraidExplosion;
    public GameObject explodeMinefield;
    public GameObject playerLevelUp;
    public GameObject enemyPrefabAK47;
    public GameObject enemyPrefabRPG;
    public GameObject enemyPrefabExploder;
    public GameObject rocketPrefab;
    public GameObject radioTargetPrefab;
    public GameObject airsupportPrefab;
    /// <summary>
    /// Set by Init from the initializer, and used by StartWinSequence.
    /// </summary>
    private GameObject winSequencePrefab;
    public GameObject messagePrefab;
    public GameObject bloodBlastPrefab;
    public GameObject chickenExplodePrefab;
    public GameObject headExplodePrefab;
    public GameObject ingameMenuPrefab;
    public GameObject shotgunKillPrefab;
    public GameObject clipPrefab;
    public GameObject playerPrefab;
    public GameObject cameraPrefab;
    public WeaponDescriptors weaponDescriptors;
    /// <summary>
    /// Init overwrites this default, and ApplyGameOptions may then force ENDLESS.
    /// </summary>
    private GameMode gameMode = GameMode.WAVES;
    private ProtectMode protectMode = ProtectMode.CIVILIANS;
    /// <summary>
    /// Seconds gathered toward the next one-per-second civilian loss in TIMED_COUNTER mode.
    /// </summary>
    private float protectModeCounter = 0;
    /// <summary>
    /// Remaining-time thresholds in seconds, in descending order. Each is crossed once as the clock
    /// falls. Example: when playtimeLeft drops from 60.02 to 59.99, the 60 threshold sounds a low
    /// beep and lowbeepIndex becomes 1. At most one beep from each list plays per frame.
    /// </summary>
    public float[] lowbeeps = new float[] {60, 50, 40, 30, 20};
    public float[] highbeeps = new float[] {15, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1};
    /// <summary>
    /// Next unplayed threshold in lowbeeps and highbeeps; once an index reaches its array length,
    /// that list goes quiet.
    /// </summary>
    private int lowbeepIndex = 0;
    private int highbeepIndex = 0;
    public bool overrideAttackMode = false;
    public bool hyperSpeedMode = false;
    public float hyperSpeedModeSpeed = 30;
    public bool skipToWaveMode = false;
    public bool debugEnemyHPMode = false;
    public int skipToWaveModeNumber = 1;
    public bool muchAmmoMode = false;
    public bool debugSomething = false;
    public bool playerInvincibleMode = false;
    private static FLSystem instance;
    /// <summary>
    /// Six attack targets, Target1 to Target6, indexed by townHallState 0 to 5 in
    /// GetTownhallDoorPosition.
    /// </summary>
    private Transform[] townhallDoorPositions;
    /// <summary>
    /// HP of the current barricade. It is set to the settings maximum in Start, on repair, and
    /// after each barricade explosion.
    /// </summary>
    private int townhallDoorHP;
    private Collider townhallDoorShootCollider;
    private GameObjectSwitcher townhallDoorSwitcher;
    /// <summary>
    /// 0 means the entrance is undamaged; each destroyed barricade adds one, up to 5. At 5, HitDoor
    /// damages civilians instead of the door.
    /// </summary>
    private int townHallState = 0;
    /// <summary>
    /// HP of the civilian currently under attack. HitDoor carries any damage beyond it over into
    /// the next civilians.
    /// </summary>
    private float townhallCivHP;
    /// <summary>
    /// Float so the HUD setter can take it directly; TIMED_COUNTER and HitDoor lower it in whole
    /// steps.
    /// </summary>
    private float civiliansLeft;
    private int townhallRepairs = 0;
    private GameObject player;
    private GameObject texturedTownhallDoorObject;
    private Texture2D[] townhallDamageTextures;
    private Texture townhallDoorTexture;
    private GameObject explodeTownhallPrefab;
    /// <summary>
    /// Stays 0 when the game ID is GAME5; otherwise it holds the chicken count found in Awake.
    /// </summary>
    private int chickenCount = 0;
    private int endSequenceMode = ESM_INGAME;
    private ParticleEmitter[] particleEmitters;
    /// <summary>
    /// Round-robin position into the three impact sound clips for each impact kind. Only the
    /// terrain (0) and wall (2) slots are advanced.
    /// </summary>
    private int[] impactIndices = new int[] {0, 0, 0};
    /// <summary>
    /// Lift applied to terrain hit points before the ground-impact particles are emitted.
    /// </summary>
    public Vector3 terrainImpactOffset = new Vector3(0, 2.2f, 0);
    /// <summary>
    /// The one message on screen. ShowMessage replaces it or extends its timer.
    /// </summary>
    private GameObject currentMessage;
    /// <summary>
    /// Set while the pause menu exists. Update opens the menu when the cursor is unlocked and this
    /// is null.
    /// </summary>
    private GameObject menuInstance;

    /// <summary>
    /// Instantiate runs the new object's Awake at once, which sets instance, so GetInstance on the
    /// next line returns the new controller. Init therefore runs before that object's Start.
    /// </summary>
    public static void Bootstrap(GameObject prefab, GameInitializerScript initValues)
    {
        Instantiate(prefab, Vector3.zero, Quaternion.identity);
        GetInstance().Init(initValues);
    }


    /// <summary>
    /// Null before the first Awake succeeds and after OnGameEnded.
    /// </summary>
    public static FLSystem GetInstance()
    {
        return instance;
    }


    /// <summary>
    /// Any missing required reference throws before instance is assigned at the end, so a
    /// misconfigured scene leaves GetInstance returning null.
    /// </summary>
    public void Awake()
    {
        allowWeaponSwitch = true;
        if (instance)
        {
            throw new Exception("Singleton initialized twice");
        }

        if (!explodeEnemy)
        {
            throw new Exception("EnemyExplode not assigned");
        }

        if (!explodeRPG)
        {
            throw new Exception("explodeRPG not assigned");
        }

        if (!explodeMinefield)
        {
            throw new Exception("explodeMinefield not assigned");
        }

        if (!playerLevelUp)
        {
            throw new Exception("playerLevelUp not assigned");
        }

        if (!enemyPrefabAK47)
        {
            throw new Exception("enemyPrefabAK47 not assigned");
        }

        if (!enemyPrefabRPG)
        {
            throw new Exception("enemyPrefabRPG not assigned");
        }

        if (!enemyPrefabExploder)
        {
            throw new Exception("enemyPrefabExploder not assigned");
        }

        if (!rocketPrefab)
        {
            throw new Exception("rocketPrefab not assigned");
        }

        if (!radioTargetPrefab)
        {
            throw new Exception("radioTargetPrefab not assigned");
        }

        if (!airsupportPrefab)
        {
            throw new Exception("airsupportPrefab not assigned");
        }

        if (!messagePrefab)
        {
            throw new Exception("messagePrefab not assigned");
        }

        if (!bloodBlastPrefab)
        {
            throw new Exception("Please assign bloodBlastPrefab");
        }

        if (!chickenExplodePrefab)
        {
            throw new Exception("Please assign chickenExplodePrefab");
        }

        if (!headExplodePrefab)
        {
            throw new Exception("Please assign headExplodePrefab");
        }

        if (!ingameMenuPrefab)
        {
            throw new Exception("Please assign ingameMenuPrefab");
        }

        if (!shotgunKillPrefab)
        {
            throw new Exception("Please assign shotgunKillPrefab");
        }

        if (!clipPrefab)
        {
            throw new Exception("Please assign clipPrefab");
        }

        if (!weaponDescriptors)
        {
            throw new Exception("Please assign weaponDescriptors");
        }

        if (!playerPrefab)
        {
            throw new Exception("Please assign playerPrefab");
        }

        if (!cameraPrefab)
        {
            throw new Exception("Please assign cameraPrefab");
        }

        // The debug flags are only announced here; their effects live in the code that reads them.
        if (this.hyperSpeedMode)
        {
            Debug.Log("System in hyperspeedmode!");
        }

        if (this.overrideAttackMode)
        {
            Debug.Log("System in overrideAttackMode!");
        }

        if (this.skipToWaveMode)
        {
            Debug.Log("SkipToWaveMode is enabled");
        }

        if (this.debugEnemyHPMode)
        {
            Debug.Log("DebugEnemyHPMode is enabled");
        }

        if (this.muchAmmoMode)
        {
            Debug.Log("MuchAmmoMode is enabled");
        }

        // Counts mesh renderers tagged Chicken across the whole scene; that count becomes the
        // stored chicken count unless the game ID is GAME5.
        int chickens = 0;
        foreach (MeshRenderer meshRenderer in FindObjectsOfType(typeof(MeshRenderer)))
        {
            if (meshRenderer.gameObject.tag == "Chicken")
            {
                chickens++;
            }
        }

        if (Persistent.GetGameOptions().gameID != "GAME5")
        {
            chickenCount = chickens;
        }

        Debug.Log("chicken count: " + chickenCount);
        // The singleton is published only after every check has passed.
        instance = this;
        Persistent.GetNWC().AddListener(this);
    }


    /// <summary>
    /// Runs after Init, at the first frame: it fills the door HP, civilian HP and civilian count
    /// from the global settings and builds the emitter table.
    /// </summary>
    public void Start()
    {
        Persistent.SetLockCursor(true);
        GlobalSettings settings = GameplaySettings.GetGlobals();
        townhallDoorHP = settings.GetTownhallDoorMaxHitpoints();
        townhallCivHP = settings.GetCivilianMaxHP();
        civiliansLeft = settings.GetCivilianCount();
        InitParticleEmitters();
    }


    /// <summary>
    /// Replaces the scene's main camera with cameraPrefab at the same pose. The old camera is
    /// untagged first because Destroy only takes effect at the end of the frame, and until then
    /// Camera.main could still return it.
    /// </summary>
    private void InitCamera()
    {
        GameObject go = Camera.main.gameObject;
        go.tag = "Untagged";
        UnityEngine.Object gameCamera = Instantiate(cameraPrefab, go.transform.position, go.transform.rotation);
        gameCamera.name = "GameCamera";
        Destroy(go);
    }


    /// <summary>
    /// The order matters. ApplyGameOptions must follow the gameMode copy so endless mode can
    /// override it. The camera is built before InitPlayer, which reads effects from Camera.main.
    /// The player must exist before the HUD, camera and audio calls that use it. A level with no
    /// TownhallDoor tag skips all door setup.
    /// </summary>
    public void Init(GameInitializerScript initValues)
    {
        gameMode = initValues.gameMode;
        protectMode = initValues.protectMode;
        winSequencePrefab = initValues.winSequencePrefab;
        ApplyGameOptions();
        InitCamera();
        GameObject doorObject = GameObject.FindWithTag("TownhallDoor");
        if (doorObject)
        {
            InitTownHallDoorPositions(doorObject);
            townhallDoorShootCollider = (Collider) doorObject.GetComponent(typeof(Collider));
            if (!townhallDoorShootCollider)
            {
                throw new Exception("Couldn't find Collider in TownhallDoor!");
            }

            InitTownhall(initValues.townhallConfig);
            // The switcher is optional. Without it, ExplodeTownHallDoor falls back to looking up
            // numbered children of the door object.
            GameObject townHallDoor = GameObject.Find("/LevelData/TownHallDoor");
            if (townHallDoor)
            {
                townhallDoorSwitcher = (GameObjectSwitcher) townHallDoor.GetComponentInChildren(typeof(GameObjectSwitcher));
            }
        }

        InitPlayer(initValues.playerPosition);
        FLHUD.GetInstance().InitHUDConfig(initValues.hudConfig);
        GetPlayerController().AcquireCamera(Camera.main);
        Sounds.SetPlayerAudio(player.audio);
        Persistent.GetInstance().settings.Validate();
        MusicScript.GetInstance().SetMode("Danger", Persistent.fadeInMusic);
        Persistent.hasStartedGame = true;
    }


    /// <summary>
    /// Reads the equipped outfit IDs, where entries 0, 1 and 2 are head, body and legs and the rest
    /// are extras, so at least three entries are required. An extra named NIGHTVISION turns on the
    /// noise and color-correction effects of the main camera when they are present.
    /// </summary>
    private void InitPlayer(Transform trans)
    {
        player = (GameObject) Instantiate(playerPrefab, trans.position, trans.rotation);
        CustomizeCharacter customize = (CustomizeCharacter) player.GetComponentInChildren(typeof(CustomizeCharacter));
        if (customize)
        {
            string[] outfits = UserData.GetInstance().outfitEquipped;
            string headName = Utils.ExtractNameFromOutfitUID(outfits[0]);
            string bodyName = Utils.ExtractNameFromOutfitUID(outfits[1]);
            string legsName = Utils.ExtractNameFromOutfitUID(outfits[2]);
            UnityScript.Lang.Array extraNames = new UnityScript.Lang.Array();
            for (int i = 3; i < outfits.Length; i++)
            {
                string name = Utils.ExtractNameFromOutfitUID(outfits[i]);
                extraNames.Add(name);
                if (name == "NIGHTVISION")
                {
                    NoiseEffect noise = (NoiseEffect) Camera.main.GetComponent(typeof(NoiseEffect));
                    if (noise)
                    {
                        noise.enabled = true;
                    }

                    ColorCorrectionEffect color = (ColorCorrectionEffect) Camera.main.GetComponent(typeof(ColorCorrectionEffect));
                    if (color)
                    {
                        color.enabled = true;
                    }
                }
            }

            customize.ApplyOutfit(headName, bodyName, legsName, extraNames);
        }
        else
        {
            Debug.LogWarning("Couldn't find CustomizeCharacter");
        }
    }


    /// <summary>
    /// Saves the door's starting texture so ChangeTownHallTexture can restore it when the state
    /// returns to 0.
    /// </summary>
    private void InitTownhall(TownhallConfig townhallConfig)
    {
        texturedTownhallDoorObject = townhallConfig.texturedTownhallDoorObject;
        townhallDamageTextures = townhallConfig.townhallDamageTextures;
        if (texturedTownhallDoorObject && texturedTownhallDoorObject.renderer)
        {
            townhallDoorTexture = texturedTownhallDoorObject.renderer.material.mainTexture;
        }
        explodeTownhallPrefab = townhallConfig.explodeTownhallPrefab;
        if (!explodeTownhallPrefab)
        {
            throw new Exception("explodeTownhallPrefab not assigned");
        }
    }


    private void ApplyGameOptions()
    {
        GameOptions options = Persistent.GetGameOptions();
        if (options.endlessMode)
        {
            gameMode = GameMode.ENDLESS;
        }
    }


    /// <summary>
    /// Looks up siblings named Target1 to Target6 under the door's parent and stores them at
    /// indices 0 to 5; a missing one throws.
    /// </summary>
    private void InitTownHallDoorPositions(GameObject goDoor)
    {
        int cnt = 6;
        townhallDoorPositions = new Transform[cnt];
        for (int i = 1; i <= cnt; i++)
        {
            Transform trans = goDoor.transform.parent.Find("Target" + i);
            if (!trans)
            {
                throw new Exception("Couldn't find townhall door target " + i);
            }

            townhallDoorPositions[i - 1] = trans;
        }
    }


    public Vector3 GetPlayerPosition()
    {
        return player.transform.position;
    }


    public GameObject GetPlayer()
    {
        return player;
    }


    /// <summary>
    /// Fetches the component again on every call; it assumes the player has been created by Init.
    /// </summary>
    public ThirdPersonController GetPlayerController()
    {
        return (ThirdPersonController) player.GetComponent(typeof(ThirdPersonController));
    }


    /// <summary>
    /// Returns false only for TRIGGERS and CHICKENS, so WAVES and ENDLESS count as timed modes.
    /// </summary>
    public bool DoesGameHasDuration()
    {
        bool answer = gameMode == GameMode.TRIGGERS;
        if (!answer)
        {
            answer = gameMode == GameMode.CHICKENS;
        }

        return (!answer);
    }


    public void Update()
    {
        // OnGameEnded clears instance, but Destroy is deferred, so this Update can still run in
        // that frame and must stop here.
        if (!instance)
        {
            return;
        }

        // Once all barricades have fallen in TIMED_COUNTER mode, one civilian is lost per second.
        // The counter is reset rather than reduced, so any fraction beyond one second is dropped.
        // Example: with 10 civilians left, the match is lost about 10 seconds later.
        if (protectMode == ProtectMode.TIMED_COUNTER && townHallState >= 5)
        {
            protectModeCounter += Time.deltaTime;
            if (protectModeCounter >= 1)
            {
                protectModeCounter = 0;
                civiliansLeft -= 1;
                if (civiliansLeft <= 0)
                {
                    SetEndSequenceMode(FLSystem.ESM_LOST);
                }

                FLHUD.GetInstance().SetCiviliansLeft(civiliansLeft);
            }
        }

        if (debugSomething)
        {
            Log("state: " + townHallState + " doorHP: " + townhallDoorHP + " townhallCivHP: " + townhallCivHP);
        }

        // Persistent.fps must always equal the floored playtimeLeft XORed with this constant;
        // every branch below that changes playtimeLeft rewrites it to match. On a mismatch, Fxr
        // ends the match with ESM_EXIT, and then the instance is re-registered for finalization
        // and a collection is forced.
        if ((Mathf.FloorToInt(Persistent.playtimeLeft) ^ 12835122) != Persistent.fps)
        {
            GetInstance().Fxr();
            GC.ReRegisterForFinalize(GetInstance());
            GC.Collect();
        }

        // The clock only runs while the cursor is locked. Escape unlocks it, and on the next frame
        // the else branch opens the pause menu.
        if (Screen.lockCursor)
        {
            if (Input.GetKeyDown("escape"))
            {
                Persistent.SetLockCursor(false);
            }

            // Endless mode counts up, and the half-hour achievement fires only on the frame the
            // clock crosses 1800 seconds, because oldTime is checked too.
            if (gameMode == GameMode.ENDLESS)
            {
                float oldTime = Persistent.playtimeLeft;
                Persistent.playtimeLeft += Time.deltaTime;
                int time = 30 * 60;
                if (Persistent.playtimeLeft >= time && oldTime < time)
                {
                    Persistent.GetPlatformPlugin().UnlockAchievement(eAchievement.SURVIVE_HALF_HOUR_ENDLESS);
                }

                Persistent.fps = Mathf.FloorToInt(Persistent.playtimeLeft) ^ 12835122;
            }
            else if (gameMode == GameMode.TRIGGERS || gameMode == GameMode.CHICKENS)
            {
                Persistent.playtimeLeft = 60;
                Persistent.fps = Mathf.FloorToInt(Persistent.playtimeLeft) ^ 12835122;
            }
            else
            {
                // Other modes count down. The beep thresholds are checked only while the match is
                // still in play, and reaching zero clamps the clock and wins the match.
                Persistent.playtimeLeft -= Time.deltaTime;
                if (endSequenceMode == FLSystem.ESM_INGAME)
                {
                    if (lowbeepIndex < lowbeeps.Length)
                    {
                        if (Persistent.playtimeLeft < lowbeeps[lowbeepIndex])
                        {
                            Sounds.PlayerPlayOneShot(GameSounds.instance.beepLow);
                            lowbeepIndex++;
                        }
                    }

                    if (highbeepIndex < highbeeps.Length)
                    {
                        if (Persistent.playtimeLeft < highbeeps[highbeepIndex])
                        {
                            Sounds.PlayerPlayOneShot(GameSounds.instance.beepHigh);
                            highbeepIndex++;
                        }
                    }
                }

                if (Persistent.playtimeLeft <= 0)
                {
                    Persistent.playtimeLeft = 0;
                    SetEndSequenceMode(FLSystem.ESM_WON);
                }

                Persistent.fps = Mathf.FloorToInt(Persistent.playtimeLeft) ^ 12835122;
            }
        }
        else
        {
            if (!menuInstance)
            {
                StartIngameMenu();
            }
        }
    }


    /// <summary>
    /// Finds a direct child by name and returns its legacy particle emitter; a missing child
    /// throws.
    /// </summary>
    private ParticleEmitter GetParticleEmitter(string name)
    {
        Transform trans = transform.Find(name);
        if (!trans)
        {
            throw new Exception("Couldn't find " + name);
        }

        return trans.gameObject.particleEmitter;
    }


    /// <summary>
    /// The array order defines the EMIT_ constants, so adding an emitter means adding a constant
    /// with the matching index.
    /// </summary>
    private void InitParticleEmitters()
    {
        particleEmitters = new ParticleEmitter[] {GetParticleEmitter("BulletGroundImpact"), GetParticleEmitter("BulletBloodImpact"), GetParticleEmitter("BulletWallImpact"), GetParticleEmitter("FootStepDust"), GetParticleEmitter("ShellEmitter"), GetParticleEmitter("ShotgunShellEmitter")};
    }


    /// <summary>
    /// Chooses effect and sound by surface tag. Terrain is lifted by terrainImpactOffset,
    /// characters and the boss get blood raised 0.5 units with no sound, WorldBounds gets nothing,
    /// and any other tag counts as a wall. Sounds cycle through clips 0, 1 and 2, so each impact
    /// sound array needs at least three entries.
    /// </summary>
    public void EmitImpact(Vector3 point, string tag)
    {
        SoundDesc sound = null;
        if (tag == "Terrain")
        {
            EmitImpact(point + terrainImpactOffset, FLSystem.EMIT_TERRAINIMPACT);
            sound = GameSounds.instance.bulletGroundImpact[impactIndices[FLSystem.EMIT_TERRAINIMPACT]];
            Sounds.PlayClipAtPoint(point, sound);
            impactIndices[FLSystem.EMIT_TERRAINIMPACT] = (impactIndices[FLSystem.EMIT_TERRAINIMPACT] + 1) % 3;
        }
        else if (tag == "Player" || tag == "Enemy" || tag == "ChickenBoss")
        {
            EmitImpact(point + new Vector3(0, 0.5f, 0), FLSystem.EMIT_BLOODIMPACT);
        }
        else
        {
            if (tag == "WorldBounds")
            {
                return;
            }

            EmitImpact(point, FLSystem.EMIT_WALLIMPACT);
            sound = GameSounds.instance.bulletWallImpact[impactIndices[FLSystem.EMIT_WALLIMPACT]];
            Sounds.PlayClipAtPoint(point, sound);
            impactIndices[FLSystem.EMIT_WALLIMPACT] = (impactIndices[FLSystem.EMIT_WALLIMPACT] + 1) % 3;
        }
    }


    /// <summary>
    /// Moves the shared emitter for that kind to the point and fires one burst; every impact of a
    /// kind reuses the same emitter.
    /// </summary>
    public void EmitImpact(Vector3 point, int emitType)
    {
        ParticleEmitter pem = particleEmitters[emitType];
        pem.transform.position = point;
        pem.Emit();
    }


    /// <summary>
    /// Emits exactly one shell particle at the ejection transform's position and rotation.
    /// </summary>
    public void EmitShell(int emitType, Transform transform)
    {
        ParticleEmitter pem = particleEmitters[emitType];
        pem.transform.position = transform.position;
        pem.transform.rotation = transform.rotation;
        pem.Emit(1);
    }


    /// <summary>
    /// Writes to an on-screen GUIText, creating it at a quarter of the screen size from the corner
    /// if it is missing. The first call in each new frame clears the text, so only the current
    /// frame's messages are shown.
    /// </summary>
    public static void Log(string message)
    {
        GameObject go = GameObject.Find("/DebugText");
        if (!go)
        {
            go = new GameObject("DebugText", new Type[] {typeof(GUIText)});
            go.guiText.pixelOffset = new Vector2(0.25f * Screen.width, 0.25f * Screen.height);
        }

        if (Time.frameCount != lastFrame)
        {
            lastFrame = Time.frameCount;
            go.guiText.text = string.Empty;
        }

        go.guiText.text += message + "\n";
    }


    /// <summary>
    /// The rocket is spawned facing along direction.
    /// </summary>
    public void SpawnRocket(Vector3 position, Vector3 direction)
    {
        Quaternion q = Quaternion.LookRotation(direction);
        Instantiate(rocketPrefab, position, q);
    }


    public void SpawnTownhallExplosion(Vector3 position, Quaternion rotation)
    {
        Instantiate(explodeTownhallPrefab, position, rotation);
    }


    public void SpawnRPGExplosion(Vector3 position, Quaternion rotation)
    {
        Instantiate(explodeRPG, position, rotation);
    }


    public void SpawnEnemyExplosion(Vector3 position, Quaternion rotation)
    {
        Instantiate(explodeEnemy, position, rotation);
    }


    public void SpawnAirraidExplosion(Vector3 position, Quaternion rotation)
    {
        Instantiate(airraidExplosion, position, rotation);
    }


    public void SpawnMinefieldExplosion(Vector3 position, Quaternion rotation)
    {
        Instantiate(explodeMinefield, position, rotation);
    }


    /// <summary>
    /// Parented to the player so the effect follows them.
    /// </summary>
    public void SpawnPlayerLevelUp()
    {
        GameObject levelUp = (GameObject) Instantiate(playerLevelUp, player.transform.position, player.transform.rotation);
        levelUp.transform.parent = player.transform;
    }


    public void CallAirSupport(Transform transform)
    {
        Instantiate(airsupportPrefab, transform.position, transform.rotation);
    }


    /// <summary>
    /// Damage falls off linearly with pivot distance: factor = min(1, dist / maxDistance), and
    /// damage = (1 - factor) * max. Example: radius 10, distance 2.5, max 100 gives factor 0.25 and
    /// 75 damage. Distance is measured to the object's pivot, not the overlapping collider, so an
    /// object whose pivot lies outside the radius takes 0. Only enemies that this blast kills are
    /// counted in the return value.
    /// </summary>
    public static int ApplySplashDamage(Vector3 position, float maxDistance, float maxDamageToEnemy, float maxDamageToPlayer, int damageType)
    {
        int killedChickens = 0;
        int killedEnemies = 0;
        Collider[] cols = Physics.OverlapSphere(position, maxDistance);
        foreach (Collider c in cols)
        {
            GameObject go = c.transform.gameObject;
            if (go)
            {
                float dist = (go.transform.position - position).magnitude;
                float factor = Mathf.Min(1, dist / maxDistance);
                if (go.tag == "Enemy")
                {
                    EnemyScript enemy = (EnemyScript) go.GetComponent(typeof(EnemyScript));
                    if (enemy.IsAlive())
                    {
                        enemy.ApplySplashDamage(position, damageType, (int) ((1 - factor) * maxDamageToEnemy));
                        if (!enemy.IsAlive())
                        {
                            killedEnemies++;
                        }
                    }
                }
                else if (go.tag == "ChickenBoss")
                {
                    // Example: a radio strike with max damage 80 deals at most 10 to the boss.
                    float dmg = maxDamageToEnemy;
                    if (damageType == DMG_SPLASH_RADIO)
                    {
                        dmg /= 8;
                    }

                    ChickenBossScript chickenBossScript = (ChickenBossScript) Utils.FindComponentInParents(c.transform, typeof(ChickenBossScript));
                    chickenBossScript.ApplySplashDamage(c, (int) ((1 - factor) * dmg));
                }
                else if (go.tag == "ChickenEgg" && damageType != DMG_SPLASH_EGG)
                {
                    ExplodingEggScript explodingEggScript = (ExplodingEggScript) Utils.FindComponentInParents(c.transform, typeof(ExplodingEggScript));
                    if (!explodingEggScript)
                    {
                        throw new Exception("Couldn't find explodingEggScript!");
                    }

                    explodingEggScript.Explode();
                }
                else if (go.tag == "Player")
                {
                    ThirdPersonController pl = (ThirdPersonController) go.GetComponent(typeof(ThirdPersonController));
                    if (pl.IsAlive())
                    {
                        pl.ApplyDamage(position, (int) ((1 - factor) * maxDamageToPlayer));
                    }
                }
                else if (go.tag == "Chicken")
                {
                    // Once three chickens have died in this blast, later chicken explosions lose
                    // their AudioSource, so only three play sound.
                    if (KillChicken(go, killedChickens >= 3))
                    {
                        killedChickens++;
                    }
                }
                else
                {
                    // The direction points from the collider toward the blast centre; HandleDamage
                    // negates it, so a football is pushed away from the blast.
                    Vector3 direction = (position - c.transform.position).normalized;
                    GetInstance().HandleDamage(go, (1 - factor) * maxDamageToEnemy, damageType, direction);
                }
            }
        }

        return killedEnemies;
    }


    /// <summary>
    /// Handles the tags that are not characters. The door takes the damage truncated to an int, any
    /// hit kills a chicken outright, a football gets force scaled by -damage along direction, and
    /// other tags are ignored.
    /// </summary>
    public void HandleDamage(GameObject target, float damage, int type, Vector3 direction)
    {
        if (target.tag == "TownhallDoor")
        {
            HitDoor((int) damage);
        }
        else if (target.tag == "Chicken")
        {
            KillChicken(target, false);
        }
        else if (target.tag == "Football")
        {
            Rigidbody rigidbody = (Rigidbody) target.GetComponent(typeof(Rigidbody));
            rigidbody.AddForce(GameplaySettings.GetGlobals().GetRigidbodyDamageForceFactor() * -damage * direction);
            Sounds.PlayClipAtPoint(target.transform.position, GameSounds.instance.bouncingBall);
        }
    }


    /// <summary>
    /// Deactivating the chicken first makes a second call for the same chicken return false, so one
    /// chicken is never counted twice. The chicken's grandparent is destroyed, which needs two
    /// parent levels, and the explosion effect removes itself after 3 seconds.
    /// </summary>
    private static bool KillChicken(GameObject target, bool stripAudio)
    {
        if (target.active)
        {
            target.active = false;
            GameObject prefab = GetInstance().chickenExplodePrefab;
            GameObject explosion = (GameObject) Instantiate(prefab, target.transform.position, Quaternion.AngleAxis(0, Vector3.up));
            Destroy(explosion, 3);
            Destroy(target.transform.parent.parent.gameObject);
            if (stripAudio)
            {
                Component audio = explosion.GetComponent(typeof(AudioSource));
                Destroy(audio);
            }

            ScoreSystem.GetInstance().ChickenKilled();
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Plays the surface impact first, then routes the damage by tag. The boss and egg scripts are
    /// looked for up the parent chain, and either one missing throws.
    /// </summary>
    public void HandleBulletImpact(Vector3 pointWS, Collider collider, Weapon weapon)
    {
        EmitImpact(pointWS, collider.tag);
        if (collider.tag == "Enemy")
        {
            EnemyScript script = (EnemyScript) collider.gameObject.GetComponent(typeof(EnemyScript));
            script.ApplyDamage(pointWS, weapon);
        }
        else if (collider.tag == "ChickenBoss")
        {
            ChickenBossScript script = (ChickenBossScript) Utils.FindComponentInParents(collider.transform, typeof(ChickenBossScript));
            if (!script)
            {
                throw new Exception("Couldn't find chickenBossScript!");
            }

            script.ApplyDamage(collider, weapon);
        }
        else if (collider.tag == "ChickenEgg")
        {
            ExplodingEggScript script = (ExplodingEggScript) Utils.FindComponentInParents(collider.transform, typeof(ExplodingEggScript));
            if (!script)
            {
                throw new Exception("Couldn't find explodingEggScript!");
            }

            script.Explode();
        }
        else
        {
            // The direction points from the hit toward the camera, so a shot football is pushed
            // away from the viewer.
            Vector3 direction = (Camera.main.transform.position - pointWS).normalized;
            HandleDamage(collider.gameObject, weapon.GetBulletDamage(), FLSystem.DMG_BULLET, direction);
        }
    }


    /// <summary>
    /// If a message is already showing and the new text is the approaching-enemies text, the
    /// existing message only has its timers reset and null is returned, so callers must allow for a
    /// null result. Any other call destroys the current message and spawns a new one with a beep.
    /// </summary>
    public MessageScript ShowMessage(string text, float timer)
    {
        MessageScript bottomScript = null;
        if (currentMessage)
        {
            bottomScript = (MessageScript) currentMessage.GetComponent(typeof(MessageScript));
            if (text == Language.Get("MESSAGE_NME_APPROACHING"))
            {
                bottomScript.SetTimer(timer);
                bottomScript.SetFadeOutTimer(timer);
                return null;
            }
        }

        if (currentMessage)
        {
            currentMessage.active = false;
            Destroy(currentMessage);
        }

        currentMessage = (GameObject) Instantiate(messagePrefab);
        Sounds.PlayerPlayOneShot(GameSounds.instance.beepHigh);
        bottomScript = (MessageScript) currentMessage.GetComponent(typeof(MessageScript));
        bottomScript.SetTimer(timer);
        bottomScript.SetText(text);
        return bottomScript;
    }


    /// <summary>
    /// Turns off the child named Environment Sound if there is one.
    /// </summary>
    private void DisableEnvironmentSounds()
    {
        Transform envSound = transform.Find("Environment Sound");
        if (envSound)
        {
            envSound.gameObject.active = false;
        }
    }


    public int GetEndSequenceMode()
    {
        return endSequenceMode;
    }


    /// <summary>
    /// Waits 2.56 seconds, hides the main camera and spawns the win sequence. The loop ends once
    /// the animation has finished and the game state is HS_WAIT_CLICK. Pressing shoot skips the
    /// rest of the animation, but only after 2.5 seconds and while the state is HS_WAIT_CLICK.
    /// </summary>
    private IEnumerator StartWinSequence()
    {
        yield return new WaitForSeconds(2.56f);
        Camera.main.gameObject.active = false;
        GameObject winSequence = (GameObject) Instantiate(winSequencePrefab);
        float timer = 0;
        Animation winAnimation = winSequence.animation;
        while (winAnimation.isPlaying || GameState.GetState() != GameState.HS_WAIT_CLICK)
        {
            timer += Time.deltaTime;
            if (timer > 2.5f && Utils.ShootButtonDown() && GameState.GetState() == GameState.HS_WAIT_CLICK)
            {
                break;
            }

            yield return null;
        }

        NextScene();
    }


    /// <summary>
    /// Runs in slow motion at timeScale 0.1. WaitForSeconds uses scaled time, so 5 * 0.1 = 0.5
    /// scaled seconds lasts about 5 real seconds. The loop then adds scaled deltaTime up to another
    /// 0.5, roughly 5 more real seconds, and also needs HS_WAIT_CLICK. Shoot can cut that second
    /// wait short. The time scale is restored before the scene advances.
    /// </summary>
    private IEnumerator StartLoseSequence()
    {
        Time.timeScale = 0.1f;
        MusicScript.GetInstance().SetMode("Lose", 0f);
        ThirdPersonController pl = GetPlayerController();
        // Shows the player-dead end screen if the player has died; otherwise the loss is put down
        // to civilians.
        FLHUD.GetInstance().SetEndTexture(!pl.IsAlive() ? FLHUD.ET_LOSE_PLAYER_DEAD : FLHUD.ET_LOSE_CIVILIANS_DEAD);
        yield return new WaitForSeconds(5f * Time.timeScale);
        float waited = 0;
        while (GameState.GetState() != GameState.HS_WAIT_CLICK || waited < 5f * Time.timeScale)
        {
            if (Utils.ShootButtonDown() && GameState.GetState() == GameState.HS_WAIT_CLICK)
            {
                break;
            }

            waited = waited + Time.deltaTime;
            yield return null;
        }

        Time.timeScale = 1;
        NextScene();
    }


    /// <summary>
    /// Closes any open menu, then moves the game state on to the score screen.
    /// </summary>
    private void NextScene()
    {
        if (menuInstance)
        {
            StopIngameMenu();
        }

        GameState.SetState(GameState.HS_WAIT_CLICK, GameState.SCORE);
    }


    /// <summary>
    /// Only the first call during play takes effect. The menu is stopped while the mode is still
    /// ESM_INGAME, and the calls after it take control away and make the player invincible. Any
    /// pending chain score is applied before the total. ESM_EXIT starts neither coroutine, so this
    /// method never advances the scene in that case. The network report includes the chain's
    /// explode count and weapon kills only when a chain was pending.
    /// </summary>
    public void SetEndSequenceMode(int mode)
    {
        if (endSequenceMode != ESM_INGAME)
        {
            return;
        }

        StopIngameMenu();
        endSequenceMode = mode;
        ThirdPersonController pl = GetPlayerController();
        pl.SetControllable(false);
        pl.SetInvincible(true);
        Sounds.PlayerStopIfLooped();
        if (currentMessage)
        {
            Destroy(currentMessage);
        }

        DisableEnvironmentSounds();
        ScoreSystem scorer = ScoreSystem.GetInstance();
        bool chainPending = scorer.NeedsApplyScore();
        if (chainPending)
        {
            scorer.ApplyScore(false);
            scorer.ApplyScorePair();
        }

        bool wasVictory = mode == FLSystem.ESM_WON;
        scorer.ApplyTotalScore(wasVictory);
        if (mode == FLSystem.ESM_WON)
        {
            MusicScript.GetInstance().SetMode("Win", 0);
            Persistent.GetPlatform().EvaluateEndGame();
            FLHUD hud = FLHUD.GetInstance();
            hud.SetEndTexture(FLHUD.ET_WIN);
            StartCoroutine(StartWinSequence());
        }
        else if (mode == FLSystem.ESM_LOST)
        {
            StartCoroutine(StartLoseSequence());
        }

        Persistent.totalScore = scorer.GetTotalScore();
        NetworkClient net = Persistent.GetNWC();
        net.ApplyScoreAndStopGame(UserData.GetInstance().gameID, chainPending ? scorer.GetCurrentScoreGroup().numExplodeEvents : 0, chainPending ? ((WeaponKills[]) scorer.GetCurrentScoreGroup().weaponKills.ToBuiltin(typeof(WeaponKills))) : new WeaponKills[0], wasVictory, Persistent.totalScore, GetCurrentMissionID());
    }


    /// <summary>
    /// Returns the order of the first mission whose scene name matches the current game options; if
    /// none matches it throws.
    /// </summary>
    private static int GetCurrentMissionID()
    {
        string sceneName = Persistent.GetGameOptions().gameSceneName;
        foreach (MissionDescriptor desc in Persistent.GetMissionDescriptors().missionDescriptors)
        {
            if (desc.gameSceneName == sceneName)
            {
                return (desc.order);
            }
        }

        throw new Exception("Couldn't find mission: " + sceneName);
    }


    /// <summary>
    /// Pauses the game by setting timeScale to 0 and takes control from the player; the menu prefab
    /// must carry an IngameMenu component.
    /// </summary>
    public void StartIngameMenu()
    {
        Time.timeScale = 0;
        GetPlayerController().SetControllable(false);
        menuInstance = (GameObject) Instantiate(ingameMenuPrefab);
        IngameMenu menu = (IngameMenu) menuInstance.GetComponent(typeof(IngameMenu));
        if (!menu)
        {
            throw new Exception("Couldn't find ingameMenu!");
        }

        menu.Init();
    }


    /// <summary>
    /// Does nothing when no menu exists. Player control is given back only if the match has not
    /// ended.
    /// </summary>
    public void StopIngameMenu()
    {
        if (menuInstance)
        {
            Persistent.SetLockCursor(true);
            Destroy(menuInstance);
            menuInstance = null;
            Time.timeScale = 1;
            if (endSequenceMode == FLSystem.ESM_INGAME)
            {
                GetPlayerController().SetControllable(true);
            }
        }
    }


    /// <summary>
    /// Detaches the player audio and clears the singleton before the controller object is
    /// destroyed.
    /// </summary>
    public void OnGameEnded(string data)
    {
        Sounds.SetPlayerAudio(null);
        instance = null;
        Destroy(this.gameObject);
    }


    /// <summary>
    /// Reports 0 when no protection mode is active, whatever the stored count.
    /// </summary>
    public float GetCiviliansLeft()
    {
        if (protectMode == ProtectMode.NONE)
        {
            return (0);
        }
        else
        {
            return civiliansLeft;
        }
    }


    /// <summary>
    /// Switches the door model to variant index only while a switcher exists and the entrance is
    /// not fully breached. It returns whether the switch happened, and a negative index is refused.
    /// </summary>
    public bool ReplaceTownHallDoor(int index)
    {
        if (index < 0)
        {
            return false;
        }

        if (townhallDoorSwitcher && townHallState < 5)
        {
            townhallDoorSwitcher.SetEnabled(index);
            return true;
        }

        return false;
    }


    /// <summary>
    /// Moves one state back, stopping at 0, and refills the barricade HP, texture and door variant.
    /// Example: state 3 becomes 2 and variant 2 is shown. In TIMED_COUNTER mode this also restores
    /// the full civilian count.
    /// </summary>
    public void RepairTownHallDoor()
    {
        townHallState = Mathf.Max(townHallState - 1, 0);
        FLHUD.GetInstance().SetEntranceState(townHallState);
        townhallDoorHP = GameplaySettings.GetGlobals().GetTownhallDoorMaxHitpoints();
        ChangeTownHallTexture();
        ReplaceTownHallDoor(townHallState);
        if (protectMode == ProtectMode.TIMED_COUNTER)
        {
            civiliansLeft = GameplaySettings.GetGlobals().GetCivilianCount();
            FLHUD.GetInstance().SetCiviliansLeft(civiliansLeft);
        }

        townhallRepairs++;
        Persistent.GetPlatform().EvaluateRepairs();
    }


    /// <summary>
    /// Destroys the current barricade whatever its HP. The door variant is switched to state + 1
    /// before the state itself increases, so the explosion appears at the newly shown variant.
    /// </summary>
    private void ExplodeTownHallDoor()
    {
        ReplaceTownHallDoor(townHallState + 1);
        GameObject gObjPos = null;
        if (townhallDoorSwitcher)
        {
            gObjPos = townhallDoorSwitcher.GetEnabledGameObject();
        }
        else
        {
            // With no switcher, the child named for the next state is hidden, if it is active, and
            // used as the explosion position; otherwise the door root is used.
            gObjPos = GameObject.Find("/LevelData/TownHallDoor");
            Transform trans = gObjPos.transform.Find(string.Empty + (townHallState + 1));
            if (trans && trans.gameObject.active)
            {
                Utils.SetActiveChecked(trans, false);
                gObjPos = trans.gameObject;
            }
        }

        SpawnTownhallExplosion(gObjPos.transform.position, Quaternion.LookRotation(Vector3.forward));
        GameObject door = GameObject.Find("/LevelData/TownHallDoorAnimationFBX");
        if (door)
        {
            door.animation.Rewind();
            door.animation.Play();
        }

        if (townHallState == 5)
        {
            ShowMessage(Language.Get("MESSAGE_LAST_BARRICADE_LOST"), 2);
        }
        else
        {
            ShowMessage(Language.Get("MESSAGE_BARRICADE_LOST"), 2);
        }

        FLHUD hud = FLHUD.GetInstance();
        // At state 5 nothing is left to break: in CIVILIANS mode the exploder kills a fixed number
        // of civilians, clamped at 0. Before that, the state advances and the HUD and texture
        // follow it.
        if (townHallState == 5)
        {
            if (protectMode == ProtectMode.CIVILIANS)
            {
                int kills = GameplaySettings.GetGlobals().GetExploderCivilianKills();
                civiliansLeft = Mathf.Max(civiliansLeft - kills, 0);
                hud.SetCiviliansLeft(civiliansLeft);
            }
        }
        else
        {
            townHallState++;
            hud.SetEntranceState(townHallState);
            ChangeTownHallTexture();
        }

        if (civiliansLeft <= 0)
        {
            SetEndSequenceMode(FLSystem.ESM_LOST);
        }

        townhallDoorHP = GameplaySettings.GetGlobals().GetTownhallDoorMaxHitpoints();
    }


    /// <summary>
    /// State 0 restores the original texture, and state n uses townhallDamageTextures[n - 1].
    /// Example: state 3 uses index 2, so the array needs at least 3 entries or this throws. A null
    /// entry also throws.
    /// </summary>
    private void ChangeTownHallTexture()
    {
        if (texturedTownhallDoorObject)
        {
            MeshRenderer renderer = (MeshRenderer) texturedTownhallDoorObject.GetComponent(typeof(MeshRenderer));
            if (renderer)
            {
                Material mat = renderer.material;
                if (mat)
                {
                    if (townHallState == 0)
                    {
                        mat.mainTexture = townhallDoorTexture;
                        return;
                    }

                    if (townhallDamageTextures.Length < townHallState)
                    {
                        throw new Exception("Please add enough town hall damage textures!");
                    }

                    Texture2D texture = townhallDamageTextures[RuntimeServices.NormalizeArrayIndex(townhallDamageTextures, townHallState - 1)];
                    if (!texture)
                    {
                        throw new Exception("Please add a damage texture for town hall state " + townHallState);
                    }

                    mat.mainTexture = texture;
                }
            }
        }
    }


    /// <summary>
    /// An exploder at the door always destroys a barricade, or kills civilians at state 5, whatever
    /// the door's HP.
    /// </summary>
    public void ExploderReachedDoor(Vector3 pos)
    {
        Sounds.PlayClipAtPoint(pos, GameSounds.instance.enemyExplodeInside);
        SpawnEnemyExplosion(pos, Quaternion.LookRotation(Vector3.forward));
        ExplodeTownHallDoor();
    }


    /// <summary>
    /// Once the entrance is fully breached, damage goes to civilians, and only in CIVILIANS mode.
    /// Extra damage rolls over: with max civilian HP 50, civilian HP 20 and 120 damage, HP goes
    /// -100, -50, 0, then 50, costing 3 civilians because exactly 0 also counts as a death. Before
    /// the breach, damage drains door HP, and reaching 0 or below explodes the barricade.
    /// </summary>
    public void HitDoor(int damage)
    {
        if (townHallState == 5)
        {
            if (protectMode == ProtectMode.CIVILIANS)
            {
                ShowMessage(Language.Get("MESSAGE_CIVILIANS_ATTACKED"), 3);
                townhallCivHP -= damage;
                while (townhallCivHP <= 0)
                {
                    civiliansLeft -= 1;
                    townhallCivHP += GameplaySettings.GetGlobals().GetCivilianMaxHP();
                    if (civiliansLeft <= 0)
                    {
                        SetEndSequenceMode(FLSystem.ESM_LOST);
                        break;
                    }
                }

                FLHUD.GetInstance().SetCiviliansLeft(civiliansLeft);
            }
        }
        else
        {
            townhallDoorHP -= damage;
            if (townhallDoorHP <= 0)
            {
                ExplodeTownHallDoor();
            }
            else
            {
                ShowMessage(Language.Get("MESSAGE_BARRICADE_DMG"), 3);
            }
        }
    }


    public Collider GetTownhallShootCollider()
    {
        return townhallDoorShootCollider;
    }


    /// <summary>
    /// Indexes the six targets by townHallState, so it needs the door to have been set up and a
    /// state from 0 to 5.
    /// </summary>
    public Vector3 GetTownhallDoorPosition()
    {
        return townhallDoorPositions[townHallState].position;
    }


    /// <summary>
    /// Messages are fields separated by semicolons; only a first field of levelup is acted on, and
    /// it spawns the level-up effect on the player.
    /// </summary>
    public void ParseNetworkEvent(string msg)
    {
        string[] splits = msg.Split(new char[] {';'});
        if (splits.Length > 0 && splits[0] == "levelup")
        {
            SpawnPlayerLevelUp();
        }
    }


    /// <summary>
    /// The new instance is set active so it runs even if the prefab is stored inactive; an unknown
    /// type throws.
    /// </summary>
    public GameObject CreateEnemy(EnemyType type)
    {
        GameObject enemyPrefab = null;
        if (type == EnemyType.AK47)
        {
            enemyPrefab = enemyPrefabAK47;
        }
        else if (type == EnemyType.RPG)
        {
            enemyPrefab = enemyPrefabRPG;
        }
        else if (type == EnemyType.Exploder)
        {
            enemyPrefab = enemyPrefabExploder;
        }
        else
        {
            throw new Exception("Unknown enemy");
        }

        GameObject go = (GameObject) Instantiate(enemyPrefab);
        go.active = true;
        return go;
    }


    public GameMode GetGameMode()
    {
        return gameMode;
    }


    public ProtectMode GetProtectMode()
    {
        return protectMode;
    }


    public int GetTownhallRepairs()
    {
        return townhallRepairs;
    }


    /// <summary>
    /// Ends the match with ESM_EXIT, which scores and reports but starts no win or lose sequence.
    /// </summary>
    public void Fxr()
    {
        SetEndSequenceMode(FLSystem.ESM_EXIT);
    }


    public int GetChickenCount()
    {
        return chickenCount;
    }


    public bool IsTownHallUndamaged()
    {
        return townHallState == 0;
    }
}

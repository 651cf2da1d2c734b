/*
 * Keeps a single object alive across scene loads. It owns the menu, popup and language
 * configuration, the network client, the platform and plugin components, and static game state
 * shared between scenes. Bootstrap instantiates the prefab. Its Awake checks every reference,
 * registers the instance, starts GameplaySettings, UserData, QualityManager and the platform in
 * that order, and listens to the network client. Update drives the platform and frame-rate info
 * each frame. Shutdown, reached on quit or destroy, terminates the same subsystems in reverse
 * order and resets the static fields. The static getters dereference instance, so they work only
 * between Awake and Shutdown.
 */
using System;
using UnityEngine;

[Serializable]
public class Persistent : MonoBehaviour
{
    private static Persistent instance;
    /// <summary>
    /// Static rather than per instance, so options set before a scene load remain readable
    /// afterwards. Shutdown clears them.
    /// </summary>
    private static GameOptions gameOptions;

    public static bool hasStartedGame = false;
    public static Difficulty difficulty;
    public static TotalScore totalScore;
    public static float fadeInMusic = 3.0f;

    // fps is a checksum of playtimeLeft: whoever sets one sets the other, (FloorToInt(playtimeLeft) ^ 12835122) == fps
    public static float playtimeLeft = 0;
    public static int fps = 12835122;

    // HUD: reference screen height and the unscaled size of a digit
    public static float magicScale = 1024.0f;
    public static Vector2 digitSize = new Vector2(32, 32);
    public static float digitSpacingFudge = 10.0f;

    // Menus are laid out on this canvas
    public static float guiWidth = 640.0f;
    public static float guiHeight = 400.0f;

    public Settings settings = new Settings();
    public PopupConfig popupConfig;
    public MenuConfig menuConfig;
    public ModelOutfitDescriptors modelOutfitDescriptors;
    public LanguageDescs languageDescs;
    public Texture mouseCursorTexture;
    public Texture vignetteTexture;

    private NetworkClient nwc;
    private Platform platform;
    private PlatformPlugin platformPlugin;

    // Creates the persistent object from its prefab unless it exists already; true iff this call created it.
    public static bool Bootstrap(GameObject prefab)
    {
        // Instantiate runs Awake on the new object immediately, so instance should be set on
        // return. If it is still null, no Persistent on the prefab registered itself.
        if (instance) return false;
        Instantiate(prefab);
        if (!instance) throw new Exception("Please add a Persistent to the persistent prefab");
        return true;
    }

    public static Persistent GetInstance() { return instance; }

    public static NetworkClient GetNWC() { return instance.nwc; }

    public static Platform GetPlatform() { return instance.platform; }

    public static PlatformPlugin GetPlatformPlugin() { return instance.platformPlugin; }

    public static MissionDescriptors GetMissionDescriptors() { return instance.platform.missionDescriptors; }

    public static string GetMissionName() { return gameOptions.gameID; }

    public static GameOptions GetGameOptions() { return gameOptions; }

    public static void SetGameOptions(GameOptions options) { gameOptions = options; }

    public static void SetLockCursor(bool locked) { Screen.lockCursor = locked; }

    // Scales the 640x400 menu canvas to the screen, centred.
    public static void DoGUIScaling()
    {
        // The smaller ratio keeps the canvas aspect, and the rest of the screen is split evenly.
        // Example: at 1280x1024, scale = min(2, 2.56) = 2, so the canvas becomes 1280x800 with an
        // offset of (0, 112).
        float scale = Mathf.Min(Screen.width / guiWidth, Screen.height / guiHeight);
        Vector3 offset = new Vector3((Screen.width - guiWidth * scale) / 2, (Screen.height - guiHeight * scale) / 2, 0);
        GUI.matrix = Matrix4x4.TRS(offset, Quaternion.identity, new Vector3(scale, scale, 1));
    }

    public void Awake()
    {
        // A later copy destroys itself. Its OnDestroy then reaches Shutdown, which returns because
        // the copy is not the instance.
        if (instance) {
            Destroy(gameObject);
            return;
        }
        if (settings == null) throw new Exception("Please assign settings");
        if (!popupConfig) throw new Exception("Please assign popupConfig");
        if (!menuConfig) throw new Exception("Please assign menuConfig");
        if (!modelOutfitDescriptors) throw new Exception("Please assign modelOutfitDescriptors");
        if (!languageDescs) throw new Exception("Please assign languageDescs");
        if (!mouseCursorTexture) throw new Exception("Please assign mouseCursorTexture");
        if (!vignetteTexture) throw new Exception("Please assign vignetteTexture");
        nwc = (NetworkClient) GetComponent(typeof(NetworkClient));
        if (!nwc) throw new Exception("Please add a NetworkClient");
        platform = (Platform) GetComponent(typeof(Platform));
        if (!platform) throw new Exception("Please add a Platform");
        if (!platform.missionDescriptors) throw new Exception("Please assign the platform's missionDescriptors");
        platformPlugin = (PlatformPlugin) GetComponent(typeof(PlatformPlugin));
        if (!platformPlugin) throw new Exception("Please add a PlatformPlugin");

        // instance is set only after every check passes, so a failed check never leaves a
        // half-configured object registered. DontDestroyOnLoad keeps the object through scene
        // changes.
        instance = this;
        DontDestroyOnLoad(gameObject);

        GameplaySettings.Init();
        UserData.Init();
        QualityManager.Init();
        platform.Initialize();
        // Registers this object so that ParseNetworkEvent receives the client's events.
        nwc.AddListener(this);
    }

    public void Update()
    {
        platform.PlatformUpdate();
        QualityManager.UpdateFramerateInfo();
    }

    // Network events (NetworkClient.RespondToListeners) that the platform evaluates for achievements.
    public void ParseNetworkEvent(string data)
    {
        string[] tokens = data.Split(';');
        // Events without a payload are ignored. For example, "levelup;5" calls EvaluateLevel(5),
        // while a non-numeric level makes ParseInt throw.
        if (tokens.Length < 2) return;
        if (tokens[0] == "levelup")
            platform.EvaluateLevel(Utils.ParseInt(tokens[1]));
        else if (tokens[0] == "weapon_collected")
            platform.EvaluateBuyWeapon(tokens[1]);
    }

    public void OnApplicationQuit()
    {
        Shutdown();
    }

    public void OnDestroy()
    {
        Shutdown();
    }

    private void Shutdown()
    {
        // A plain reference check against instance. Clearing instance first makes the second of
        // the OnApplicationQuit/OnDestroy calls, and any call from a discarded copy, return here.
        if (!object.ReferenceEquals(instance, this)) return;
        instance = null;
        platform.Terminate();
        QualityManager.Terminate();
        UserData.Terminate();
        GameplaySettings.Terminate();
        gameOptions = null;
        hasStartedGame = false;
        totalScore = null;
        playtimeLeft = 0;
        // Both values of the checksum pair are reset together: FloorToInt(0) ^ 12835122 equals
        // 12835122.
        fps = 12835122;
    }

    public LanguageDescriptor GetLanguageDescByIsoLanguageName(string isoLanguageName)
    {
        return languageDescs.FindByIsoLanguageName(isoLanguageName);
    }

    public LanguageDescriptor GetLanguageDescByLanguageName(string languageName)
    {
        return languageDescs.FindByLanguageName(languageName);
    }

    // Draws the cursor texture at the mouse position, in screen pixels.
    public void RenderMouseCursor()
    {
        // The cursor is drawn under the identity matrix so that DoGUIScaling does not move or
        // scale it. The saved matrix is then restored for later GUI calls. Input.mousePosition
        // counts y from the bottom, which is why Screen.height - y is used.
        Matrix4x4 saved = GUI.matrix;
        GUI.matrix = Matrix4x4.identity;
        Vector3 mouse = Input.mousePosition;
        GUI.DrawTexture(new Rect(mouse.x, Screen.height - mouse.y, mouseCursorTexture.width, mouseCursorTexture.height), mouseCursorTexture);
        GUI.matrix = saved;
    }

    public void DrawVignette()
    {
        Matrix4x4 saved = GUI.matrix;
        GUI.matrix = Matrix4x4.identity;
        // Covers the whole screen in real pixels, whatever GUI scaling is active.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), vignetteTexture);
        GUI.matrix = saved;
    }
}

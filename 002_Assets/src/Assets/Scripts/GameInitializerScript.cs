/*
 * Bootstraps the persistent and system objects when a scene loads, and lets a game scene run even
 * if no Persistent instance existed beforehand. Awake checks the prefabs, records that case in the
 * static overrideMode and bootstraps Persistent. Update then bootstraps FLSystem and removes this
 * component. While overrideMode is set, GameState passes each state change to InitState first, and
 * InitState starts the loaded scene's mission directly.
 */
using System;
using UnityEngine;

[Serializable()]
public class GameInitializerScript : MonoBehaviour
{
    public GameObject persistentPrefab;
    
    public GameObject systemPrefab;
    
    public GameObject winSequencePrefab;
    
    public GameMode gameMode = GameMode.WAVES;
    
    public ProtectMode protectMode = ProtectMode.CIVILIANS;
    
    public Transform playerPosition;
    
    public TownhallConfig townhallConfig;
    
    public HudConfig hudConfig;
    
    private bool needsStartGame = true;
    
    public static bool overrideMode = false;
    
    public void Awake()
    {
        if (!persistentPrefab) {
            throw new Exception("Please assign persistentPrefab");
        }
        if (!systemPrefab) {
            throw new Exception("Please assign systemPrefab");
        }
        if (!winSequencePrefab) {
            throw new Exception("Please assign a winSequencePrefab!");
        }
        // Read before Bootstrap so it reflects whether a Persistent instance existed before this
        // component ran.
        overrideMode = Persistent.GetInstance() == null;
        needsStartGame = (!Persistent.Bootstrap(persistentPrefab));
    }
    
    public static void StartGameDirectly()
    {
        GameOptions gameOpt = new GameOptions();
        gameOpt.endlessMode = false;
        gameOpt.gameSceneName = Application.loadedLevelName;
        gameOpt.gameID = Persistent.GetMissionDescriptors().FindBySceneName(Application.loadedLevelName).name;
        Persistent.SetGameOptions(gameOpt);
        int order = Persistent.GetMissionDescriptors().FindBySceneName(Application.loadedLevelName).order;
        // Both lookups find the mission descriptor by the loaded scene's name.
        Persistent.GetNWC().StartGame((int)Difficulty.HIGH,10,order);
    }
    
    public static bool InitState(int fromState, int state)
    {
        bool handled = false;
        if (state ==GameState.MENU) {
            StartGameDirectly();
            handled = true;
        }
        else if (state ==GameState.PREGAME_AWAIT_CLICK) {
            GameState.SetState(GameState.PREGAME_AWAIT_CLICK,GameState.GAME);
            handled = true;
        }
        else if (state ==GameState.GAME) {
            handled = true;
        }
        return handled;
    }
    
    public void Update()
    {
        if (needsStartGame) {
            Debug.Log("Bootstrapping system");
            FLSystem.Bootstrap(systemPrefab,this);
            // Destroys only this component, not its GameObject, so Update stops after this frame.
            GameObject.Destroy(this);
        }
        if (overrideMode && (GameState.GetState() ==GameState.GAME)) {
            overrideMode = false;
            Debug.Log("Bootstrapping system manually");
            FLSystem.Bootstrap(systemPrefab,this);
            GameObject.Destroy(this);
        }
    }
    
    public void Main()
    {
    }
}

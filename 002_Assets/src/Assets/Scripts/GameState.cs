/*
 * Holds the game's global flow as one static integer state and runs each state's side effects when
 * it is entered. Callers change state with SetState and name the state they expect to leave; if it
 * does not match, the call throws, so transitions happen only from the expected state. InitState
 * then starts network calls, loads scenes or waits for a click, and in override mode gives
 * GameInitializerScript the first chance to handle the state. SetPanicText is the separate path
 * into FAILED and the Panic scene.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable()]
public class GameState
{
    private static string panicText;
    
    /// <summary>
    /// The values are ordered: GameplaySettings.GetGlobals compares the state against MENU with
    /// &lt;, so states numbered below 4 count as before the settings arrive.
    /// </summary>
    public static int UNINITIALIZED = 0;
    
    public static int INITIALIZED = 1;
    
    public static int INITIALIZED_2 = 2;
    
    public static int LOGGEDIN_OS = 3;
    
    public static int MENU = 4;
    
    public static int STARTGAME_GA = 5;
    
    public static int PREGAME_AWAIT_CLICK = 6;
    
    public static int GAME = 7;
    
    public static int HS_SUBMIT = 8;
    
    public static int HS_ENDGAME = 9;
    
    public static int HS_WAIT_CLICK = 10;
    
    public static int SCORE = 11;
    
    public static int FAILED = 12;
    
    private static int gameState = GameState.UNINITIALIZED;
    
    public static int gameStateRetryCount = 0;
    
    public static int gameStateMaxRetryCount = 3;
    
    public static int GetState()
    {
        return gameState;
    }
    
    public static void SetState(int assertedState, int state)
    {
        GameState.AssertState(assertedState);
        // The state is stored before InitState runs, so a handler can call SetState again and
        // assert against the new state, as GameInitializerScript does when it moves from
        // PREGAME_AWAIT_CLICK to GAME.
        gameState = state;
        GameState.gameStateRetryCount = 0;
        InitState(assertedState, state);
    }
    
    private static void InitState(int fromState, int state)
    {
        if (GameInitializerScript.overrideMode && GameInitializerScript.InitState(fromState, state)) {
            return;
        }
        if (state == GameState.UNINITIALIZED) {
        }
        else if (state == GameState.INITIALIZED) {
            Language.Init();
        }
        else if (state == GameState.INITIALIZED_2) {
            Persistent.GetNWC().Login();
        }
        else if (state == GameState.LOGGEDIN_OS) {
            Persistent.GetNWC().GetSettings();
        }
        else if (state == GameState.MENU) {
            // Coming from LOGGEDIN_OS nothing is done; coming from any other state, the session is
            // cleaned up and the Menu scene is loaded.
            if (fromState ==GameState.LOGGEDIN_OS) {
            }
            else {
                Persistent.GetNWC().Cleanup();
                Application.LoadLevel("Menu");
            }
        }
        else if (state == GameState.STARTGAME_GA) {
            Persistent.GetNWC().StartHighscore();
        }
        else if (state == GameState.PREGAME_AWAIT_CLICK) {
            return;
        }
        else if (state == GameState.GAME) {
            Persistent.GetNWC().Cleanup();
            Application.LoadLevel(Persistent.GetGameOptions().gameSceneName);
        }
        else if (state == GameState.HS_SUBMIT) {
            TotalScore totalScore = ScoreSystem.GetInstance().GetTotalScore();
            Persistent.GetNWC().SubmitHighscore(totalScore.totalRoundScore);
        }
        else if (state == GameState.HS_ENDGAME) {
            Persistent.GetNWC().EndHighscore();
        }
        else if (state == GameState.HS_WAIT_CLICK) {
            return;
        }
        else if (state == GameState.SCORE) {
            Persistent.GetNWC().Cleanup();
            Application.LoadLevel("Score");
        }
        else if (state == GameState.FAILED) {
            // FAILED is entered only through SetPanicText; passing it to SetState throws, and by
            // then the state has already been stored.
            throw new Exception("Use SetPanicText!");
        }
    }
    
    public static void AssertState(int state)
    {
        if (GameState.gameState != state) {
            throw new Exception(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Invalid state: ", GameState.gameState), " (should be: "), state), ")"));
        }
    }
    
    public static void SetPanicText(string text)
    {
        Debug.Log(RuntimeServices.op_Addition("PANIC: ", text));
        // Skips AssertState and InitState, so a panic is accepted from any state.
        GameState.gameState = GameState.FAILED;
        GameState.panicText = text;
        Application.LoadLevel("Panic");
    }
    
    public static string GetPanicText()
    {
        return GameState.panicText;
    }
    
    public void Main()
    {
    }
}

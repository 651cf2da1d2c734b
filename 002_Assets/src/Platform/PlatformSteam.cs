/*
 * Drives Steam on top of the Mac platform: starts and stops it, pumps its callbacks on each
 * PlatformUpdate, and turns highscores on.
 */
using System;
using Boo;
using UnityEngine;

[Serializable]
public class PlatformSteam : PlatformMac {
    public override void Initialize() {
        SteamPlugin.InitSteam();
    }
    public override void Terminate() {
        SteamPlugin.TerminateSteam();
    }
    public override void PlatformUpdate() {
        SteamPlugin.RunCallbacks();
        if (GameState.GetState() != GameState.HS_SUBMIT) return;
        int upload = SteamPlugin.GetScoreUploadState();
        // Moves on to HS_ENDGAME once the score upload is done or has failed; any other upload
        // state keeps the game waiting in HS_SUBMIT.
        if (upload == SteamPlugin.SUS_DONE || upload == SteamPlugin.SUS_ERROR)
            GameState.SetState(GameState.HS_SUBMIT, GameState.HS_ENDGAME);
    }
    public override bool EnableHighscores() { return true; }
}

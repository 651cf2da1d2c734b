/*
 * Overrides every Platform hook, so none of them reaches NYI. Most overrides are empty, IsSteam
 * reports true and EnableHighscores reports false. The only hook with logic is PlatformUpdate,
 * which moves the game state on when it finds HS_SUBMIT.
 */
using System;
using Boo;
using UnityEngine;

[Serializable]
public class PlatformMac : Platform {
    public override void Initialize() {}
    public override void Terminate() {}
    public override void EvaluateScore() {}
    public override void EvaluateChickens() {}
    public override void EvaluateBomberScript(BomberScript bomberScript) {}
    public override void EvaluateEndGame() {}
    public override void EvaluateRepairs() {}
    public override void EvaluateRocketScript(RocketScript rocketScript) {}
    public override void EvaluateLevel(int level) {}
    public override void EvaluateBuyWeapon(string weaponId) {}
    public override void EvaluateOutfit() {}
    /// <summary>
    /// Each call reads the current state, and only HS_SUBMIT leads to SetState(HS_SUBMIT,
    /// HS_ENDGAME). Every other state is left unchanged.
    /// </summary>
    public override void PlatformUpdate() {
        if (GameState.GetState() == GameState.HS_SUBMIT)
            GameState.SetState(GameState.HS_SUBMIT, GameState.HS_ENDGAME);
    }
    public override bool IsSteam() { return true; }
    public override bool EnableHighscores() { return false; }
    public override void ResetAllStats() {}
    public override void Main() {}
}

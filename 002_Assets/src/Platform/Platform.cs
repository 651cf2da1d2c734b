/*
 * Base MonoBehaviour that declares the platform hooks as virtual methods, and each one throws
 * through NYI unless a subclass overrides it. Main is the only member with an empty default body.
 * A subclass such as PlatformMac has to override every hook it uses, or calling that hook fails at
 * runtime.
 */
using System;
using Boo;
using UnityEngine;

[Serializable]
public class Platform : MonoBehaviour {
    public MissionDescriptors missionDescriptors;
    /// <summary>
    /// Throws a plain Exception, so any hook that is not overridden stops the caller instead of
    /// doing nothing.
    /// </summary>
    private static void NYI() {
        throw new Exception("NYI!");
    }
    public virtual void Initialize() { NYI(); }
    public virtual void Terminate() { NYI(); }
    public virtual void EvaluateScore() { NYI(); }
    public virtual void EvaluateChickens() { NYI(); }
    public virtual void EvaluateBomberScript(BomberScript bomberScript) { NYI(); }
    public virtual void EvaluateEndGame() { NYI(); }
    public virtual void EvaluateRepairs() { NYI(); }
    public virtual void EvaluateRocketScript(RocketScript rocketScript) { NYI(); }
    public virtual void EvaluateLevel(int level) { NYI(); }
    public virtual void EvaluateBuyWeapon(string weaponId) { NYI(); }
    public virtual void EvaluateOutfit() { NYI(); }
    public virtual void PlatformUpdate() { NYI(); }
    /// <summary>
    /// The return after NYI() never runs because NYI always throws, but the compiler needs it for a
    /// bool method.
    /// </summary>
    public virtual bool IsSteam() { NYI(); return false; }
    public virtual bool EnableHighscores() { NYI(); return false; }
    public virtual void ResetAllStats() { NYI(); }
    public virtual void Main() {}
}

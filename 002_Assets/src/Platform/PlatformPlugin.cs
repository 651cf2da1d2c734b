/*
 * Base MonoBehaviour for leaderboard, score upload, achievement and stat calls, with each virtual
 * method throwing through NYI until a subclass overrides it. It also defines two independent sets
 * of integer status codes.
 */
using System;
using Boo;
using UnityEngine;

[Serializable]
public class PlatformPlugin : MonoBehaviour {
    /// <summary>
    /// Leaderboard status codes run 0 to 4 in loading order, from LBS_INIT to LBS_DONE, and
    /// LBS_ERROR is 5. These fields are static but not readonly, so any code can reassign them.
    /// </summary>
    public static int LBS_INIT = 0;
    public static int LBS_LOADING_BOARD = 1;
    public static int LBS_LOADING_ENTRIES = 2;
    public static int LBS_LOADING_POSITION = 3;
    public static int LBS_DONE = 4;
    public static int LBS_ERROR = 5;
    /// <summary>
    /// Score upload codes reuse the values 0 to 3, so an LBS and an SUS value can be equal. Compare
    /// a status only against codes from its own set.
    /// </summary>
    public static int SUS_INIT = 0;
    public static int SUS_UPLOAD = 1;
    public static int SUS_ERROR = 2;
    public static int SUS_DONE = 3;
    private static void NYI() {
        throw new Exception("NYI!");
    }
    public virtual void RequestLeaderboard(string level, int difficulty, bool global) { NYI(); }
    /// <summary>
    /// The return after NYI() is never reached, but a method with a return type needs it to
    /// compile.
    /// </summary>
    public virtual Leaderboard GetLeaderboard() { NYI(); return null; }
    public virtual void UploadScore(string level, int difficulty, int score) { NYI(); }
    public virtual void UnlockAchievement(eAchievement achievement) { NYI(); }
    public virtual int GetStatInt(eStat stat) { NYI(); return 0; }
    public virtual void SetStatInt(eStat stat, int value) { NYI(); }
    public virtual void StoreStats() { NYI(); }
    public virtual void CrashAndBurn(string msg) { NYI(); }
    public virtual void Main() {}
}

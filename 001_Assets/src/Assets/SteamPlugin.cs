/*
 * Wraps the native SteamPlugin library: extern calls cover startup, callbacks, shutdown,
 * leaderboards, score upload, achievements and integer stats. Managed helpers turn returned
 * pointers into strings and objects and pass typed keys as text. GetLeaderboard reads a
 * LeaderboardInternal block from native memory, so the two internal structs must keep the native
 * field order and sizes.
 */
using System;
using System.Runtime.InteropServices;

public class SteamPlugin
{
    /// <summary>
    /// These score upload state codes are numbered 0 to 3, with SUS_INIT taking 0 from the default
    /// int value. They are mutable static fields.
    /// </summary>
    public static int SUS_INIT;
    public static int SUS_UPLOAD = 1;
    public static int SUS_ERROR = 2;
    public static int SUS_DONE = 3;

    [DllImport("SteamPlugin")]
    public static extern int InitSteam();

    [DllImport("SteamPlugin")]
    public static extern int IsInitialized();

    [DllImport("SteamPlugin")]
    public static extern void TerminateSteam();

    [DllImport("SteamPlugin")]
    public static extern void RunCallbacks();

    [DllImport("SteamPlugin")]
    public static extern int WantShutdown();

    [DllImport("SteamPlugin", EntryPoint = "GetShutdownMessageRaw")]
    private static extern IntPtr GetShutdownMessageRaw();

    [DllImport("SteamPlugin")]
    public static extern void RequestLeaderboard(string level, int difficulty, bool global);

    [DllImport("SteamPlugin", EntryPoint = "GetLeaderboardInternal")]
    private static extern IntPtr GetLeaderboardInternal();

    [DllImport("SteamPlugin")]
    public static extern void UploadScore(string level, int difficulty, int score);

    [DllImport("SteamPlugin")]
    public static extern int GetScoreUploadState();

    [DllImport("SteamPlugin", EntryPoint = "UnlockAchievement")]
    private static extern void UnlockAchievement(string str);

    [DllImport("SteamPlugin", EntryPoint = "GetStatInt_Internal")]
    private static extern int GetStatInt_Internal(string str);

    [DllImport("SteamPlugin", EntryPoint = "SetStatInt_Internal")]
    private static extern void SetStatInt_Internal(string str, int value);

    [DllImport("SteamPlugin")]
    public static extern void StoreStats();

    [DllImport("SteamPlugin")]
    public static extern void ResetAllStats();

    [DllImport("SteamPlugin")]
    public static extern void CrashAndBurn(string msg);

    public static string GetShutdownMessage()
    {
        // This copies the native ANSI text into a new managed string.
        return Marshal.PtrToStringAnsi(GetShutdownMessageRaw());
    }

    public static Leaderboard GetLeaderboard()
    {
        IntPtr internalPtr = GetLeaderboardInternal();
        // Marshal.PtrToStructure copies the native block, including the inline entry array, into a
        // managed struct before any field is read.
        LeaderboardInternal internalStruct = (LeaderboardInternal)Marshal.PtrToStructure(internalPtr, typeof(LeaderboardInternal));

        Leaderboard board = new Leaderboard();
        board.state      = internalStruct.state;
        board.levelName  = Marshal.PtrToStringAnsi(internalStruct.levelName);
        board.difficulty = internalStruct.difficulty;
        // The native flag is an int, and any nonzero value means global.
        board.isGlobal   = internalStruct.isGlobal != 0;
        board.myPosition = internalStruct.myPosition;
        board.myScore    = internalStruct.myScore;
        board.entries    = new LeaderboardEntry[internalStruct.entryCount];

        // Only the first entryCount inline slots are converted, and each name is copied into a
        // managed string.
        for (int i = 0; i < internalStruct.entryCount; i++)
        {
            LeaderboardEntryInternal entry = internalStruct.entries[i];
            LeaderboardEntry boardEntry = new LeaderboardEntry();
            boardEntry.position = entry.position;
            boardEntry.name     = Marshal.PtrToStringAnsi(entry.name);
            boardEntry.score    = entry.score;

            board.entries[i] = boardEntry;
        }

        return board;
    }

    public static void UnlockAchievement(eAchievement achievement)
    {
        // The key passed to native code is the ToString text of the value, so renaming that member
        // changes which achievement is unlocked.
        UnlockAchievement(achievement.ToString());
    }

    public static int GetStatInt(eStat stat)
    {
        // Stats are looked up by the same ToString text, so the same renaming rule applies.
        return GetStatInt_Internal(stat.ToString());
    }

    public static void SetStatInt(eStat stat, int value)
    {
        SetStatInt_Internal(stat.ToString(), value);
    }
}

/// <summary>
/// This is the native layout of one leaderboard row; C# structs default to sequential layout, so
/// the field order here must match the native order.
/// </summary>
internal struct LeaderboardEntryInternal
{
    public int position;
    public IntPtr name;
    public int score;
}

internal struct LeaderboardInternal
{
    public int state;
    public IntPtr levelName;
    public int difficulty;
    public int isGlobal;

    public int myPosition;
    public int myScore;
    public int entryCount;

    /// <summary>
    /// ByValArray stores exactly 10 entries inline, matching a fixed-size array in the native
    /// struct.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public LeaderboardEntryInternal[] entries;
}

/*
 * Stores the gameplay numbers for weapons, outfits and global rules, and hands them out by name or
 * by the current difficulty. GameplaySettings is a singleton used through static methods: Init
 * creates it and its two weapon lists, and the GetOrAdd methods return an existing definition or
 * append a new one. The Sort methods order each list by level and then by name, using
 * BuyableDefinitionLevelComparer, and Terminate drops the instance so Init can run again.
 * GlobalSettings keeps four-entry arrays, and its getters pick the entry for
 * Persistent.difficulty. All numeric fields start at -1 until set.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// Base for anything with a name, a numeric type, a price and a level; the level drives the sort
/// order in BuyableDefinitionLevelComparer.
/// </summary>
[Serializable()]
public class BuyableDefinition
{
    /// <summary>
    /// Private and read through GetName; the lookups and the comparer match on it.
    /// </summary>
    private string name;
    
    public int type;
    
    public int purchaseCost = 0;
    
    public int hollow_points = 0;
    
    /// <summary>
    /// Starts at -1, so a definition whose level is never set sorts before any with a level of 0 or
    /// more.
    /// </summary>
    public int level = -1;
    
    public BuyableDefinition(string name)
    {
        this.name = name;
    }
    
    public string GetName()
    {
        return name;
    }
    
    public void SetName(string name)
    {
        this.name = name;
    }
    
    public int GetPurchaseCost()
    {
        return purchaseCost;
    }
    
    /// <summary>
    /// Takes an untyped value and converts it through Boo's UnboxInt32, so callers can pass a boxed
    /// number without casting it.
    /// </summary>
    public void SetPurchaseCost(object purchaseCost)
    {
        this.purchaseCost = RuntimeServices.UnboxInt32(purchaseCost);
    }
    
    public int GetLevel()
    {
        return level;
    }
    
    public void SetLevel(int level)
    {
        this.level = level;
    }
}

/// <summary>
/// Per-weapon numbers; the arrays have four entries like the GlobalSettings arrays, and every value
/// stays -1 until set.
/// </summary>
[Serializable()]
public class WeaponDefinition : BuyableDefinition
{
    public float firetime = -1.0F;
    
    public float reloadtime = -1.0F;
    
    public int ammo = -1;
    
    public int maxAmmo = -1;
    
    public int clipAmmo = -1;
    
    public int clipSize = -1;
    
    /// <summary>
    /// Each array is replaced whole by its setter, and its getter returns the live array, so
    /// writing through that array changes this definition.
    /// </summary>
    public int[] bulletDamage = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int[] headshotDamage = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int[] splashDamage = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int[] normalKillBloodMoney = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int[] headshotKillBloodMoney = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public float[] errorPerShot = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public int purchaseCostAmmo = -1;
    
    public int initialAmmo = -1;
    
    public WeaponDefinition(string name) : 
            base(name)
    {
    }
    
    public float GetFiretime()
    {
        return firetime;
    }
    
    public void SetFiretime(float firetime)
    {
        this.firetime = firetime;
    }
    
    public float GetReloadtime()
    {
        return reloadtime;
    }
    
    public void SetReloadtime(float reloadtime)
    {
        this.reloadtime = reloadtime;
    }
    
    public int GetAmmo()
    {
        return ammo;
    }
    
    public void SetAmmo(int ammo)
    {
        this.ammo = ammo;
    }
    
    public int GetMaxAmmo()
    {
        return maxAmmo;
    }
    
    public void SetMaxAmmo(int maxAmmo)
    {
        this.maxAmmo = maxAmmo;
    }
    
    public int GetClipAmmo()
    {
        return clipAmmo;
    }
    
    public void SetClipAmmo(int clipAmmo)
    {
        this.clipAmmo = clipAmmo;
    }
    
    public int GetClipSize()
    {
        return clipSize;
    }
    
    public void SetClipSize(int clipSize)
    {
        this.clipSize = clipSize;
    }
    
    public int[] GetBulletDamage()
    {
        return bulletDamage;
    }
    
    public void SetBulletDamage(int[] bulletDamage)
    {
        this.bulletDamage = bulletDamage;
    }
    
    public int[] GetHeadshotDamage()
    {
        return headshotDamage;
    }
    
    public void SetHeadshotDamage(int[] headshotDamage)
    {
        this.headshotDamage = headshotDamage;
    }
    
    public int[] GetSplashDamage()
    {
        return splashDamage;
    }
    
    public void SetSplashDamage(int[] splashDamage)
    {
        this.splashDamage = splashDamage;
    }
    
    /// <summary>
    /// Reads normalKillBloodMoney despite the getter's name; the headshot pair below maps to
    /// headshotKillBloodMoney in the same way.
    /// </summary>
    public int[] GetBucketScore()
    {
        return normalKillBloodMoney;
    }
    
    public void SetBucketScore(int[] normalKillBloodMoney)
    {
        this.normalKillBloodMoney = normalKillBloodMoney;
    }
    
    public int[] GetHeadshotBucketScore()
    {
        return headshotKillBloodMoney;
    }
    
    public void SetHeadshotBucketScore(int[] headshotKillBloodMoney)
    {
        this.headshotKillBloodMoney = headshotKillBloodMoney;
    }
    
    public float[] GetErrorPerShot()
    {
        return errorPerShot;
    }
    
    public void SetErrorPerShot(float[] errorPerShot)
    {
        this.errorPerShot = errorPerShot;
    }
    
    public int GetPurchaseCostAmmo()
    {
        return purchaseCostAmmo;
    }
    
    /// <summary>
    /// Converted like SetPurchaseCost: the boxed value is unboxed to int.
    /// </summary>
    public void SetPurchaseCostAmmo(object purchaseCostAmmo)
    {
        this.purchaseCostAmmo = RuntimeServices.UnboxInt32(purchaseCostAmmo);
    }
}

[Serializable()]
public class OutfitDefinition : BuyableDefinition
{
    public OutfitDefinition(OutfitType type, string name) : 
            base(name)
    {
        // The enum is stored as an int in the inherited type field, which the outfit lookups
        // compare against (int)type.
        this.type = (int)type;
    }
}

/// <summary>
/// Rule values, mostly held as four entries indexed by difficulty; each getter reads the entry at
/// (int)Persistent.difficulty. For example, with difficulty 2, GetCivilianCount returns
/// civilianCount[2].
/// </summary>
[Serializable()]
public class GlobalSettings
{
    public int[] exploderDynamiteRadius = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int[] enemyDamageExploderDynamiteHit = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int[] playerDamageExploderDynamiteHit = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int[] playerBucketsDynamiteMaximum = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public float[] playerErrorDecreasePerSecond = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public float[] rigidbodyDamageForceFactor = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public int[] townhallDoorMaxHitpoints = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public float[] normalErrorBase = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public float[] zoomedErrorBase = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public float[] maxErrorAccum = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public float[] waveWaitTimeFactor = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public float[] regenerateHPPerSecond = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public int[] exploderKillBloodMoney = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public float[] enemyPlayerMinimumDot = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public int[] civilianCount = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int[] civilianMaxHP = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int[] exploderCivilianKills = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    /// <summary>
    /// Plain ints such as this one are not split by difficulty.
    /// </summary>
    public int priceOfWarPerMinute = -1;
    
    public int[] completionBonus = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int chickenBonus = -1;
    
    public int killChainBonus = -1;
    
    public int civiliansBonus = -1;
    
    public int[] levelUnlockDifficulty = new int[]{
        -1,
        -1,
        -1,
        -1};
    
    public int bloodMoney_conversion = -1;
    
    /// <summary>
    /// One entry each, unlike the four-entry difficulty arrays.
    /// </summary>
    public int[] hollowpoints_buy_amount = new int[]{
        -1};
    
    public int[] hollowpoints_buy_money = new int[]{
        -1};
    
    public int enemyXP = -1;
    
    public float[] enemyXPMultiplier = new float[]{
        -1.0F,
        -1.0F,
        -1.0F,
        -1.0F};
    
    public int GetExploderDynamiteRadius()
    {
        // Boo's NormalizeArrayIndex makes a negative difficulty count back from the end of the
        // array; an index of 4 or more throws IndexOutOfRangeException. The getters below all
        // index the same way.
        return exploderDynamiteRadius[RuntimeServices.NormalizeArrayIndex(exploderDynamiteRadius, (int)Persistent.difficulty)];
    }
    
    public int GetEnemyDamageExploderDynamiteHit()
    {
        return enemyDamageExploderDynamiteHit[RuntimeServices.NormalizeArrayIndex(enemyDamageExploderDynamiteHit, (int)Persistent.difficulty)];
    }
    
    public int GetPlayerDamageExploderDynamiteHit()
    {
        return playerDamageExploderDynamiteHit[RuntimeServices.NormalizeArrayIndex(playerDamageExploderDynamiteHit, (int)Persistent.difficulty)];
    }
    
    public int GetPlayerBucketsDynamiteMaximum()
    {
        return playerBucketsDynamiteMaximum[RuntimeServices.NormalizeArrayIndex(playerBucketsDynamiteMaximum, (int)Persistent.difficulty)];
    }
    
    public float GetPlayerErrorDecreasePerSecond()
    {
        return playerErrorDecreasePerSecond[RuntimeServices.NormalizeArrayIndex(playerErrorDecreasePerSecond, (int)Persistent.difficulty)];
    }
    
    public float GetRigidbodyDamageForceFactor()
    {
        return rigidbodyDamageForceFactor[RuntimeServices.NormalizeArrayIndex(rigidbodyDamageForceFactor, (int)Persistent.difficulty)];
    }
    
    public int GetTownhallDoorMaxHitpoints()
    {
        return townhallDoorMaxHitpoints[RuntimeServices.NormalizeArrayIndex(townhallDoorMaxHitpoints, (int)Persistent.difficulty)];
    }
    
    public float GetNormalErrorBase()
    {
        return normalErrorBase[RuntimeServices.NormalizeArrayIndex(normalErrorBase, (int)Persistent.difficulty)];
    }
    
    public float GetZoomedErrorBase()
    {
        return zoomedErrorBase[RuntimeServices.NormalizeArrayIndex(zoomedErrorBase, (int)Persistent.difficulty)];
    }
    
    public float GetMaxErrorAccum()
    {
        return maxErrorAccum[RuntimeServices.NormalizeArrayIndex(maxErrorAccum, (int)Persistent.difficulty)];
    }
    
    public float GetWaveWaitTimeFactor()
    {
        return waveWaitTimeFactor[RuntimeServices.NormalizeArrayIndex(waveWaitTimeFactor, (int)Persistent.difficulty)];
    }
    
    public float GetRegenerateHPPerSecond()
    {
        return regenerateHPPerSecond[RuntimeServices.NormalizeArrayIndex(regenerateHPPerSecond, (int)Persistent.difficulty)];
    }
    
    public float GetEnemyPlayerMinimumDot()
    {
        return enemyPlayerMinimumDot[RuntimeServices.NormalizeArrayIndex(enemyPlayerMinimumDot, (int)Persistent.difficulty)];
    }
    
    public int GetCivilianCount()
    {
        return civilianCount[RuntimeServices.NormalizeArrayIndex(civilianCount, (int)Persistent.difficulty)];
    }
    
    public int GetCivilianMaxHP()
    {
        return civilianMaxHP[RuntimeServices.NormalizeArrayIndex(civilianMaxHP, (int)Persistent.difficulty)];
    }
    
    public int GetExploderCivilianKills()
    {
        return exploderCivilianKills[RuntimeServices.NormalizeArrayIndex(exploderCivilianKills, (int)Persistent.difficulty)];
    }
    
    public int GetExploderKillBloodMoney()
    {
        return exploderKillBloodMoney[RuntimeServices.NormalizeArrayIndex(exploderKillBloodMoney, (int)Persistent.difficulty)];
    }
    
    public int GetCompletionBonus()
    {
        return completionBonus[RuntimeServices.NormalizeArrayIndex(completionBonus, (int)Persistent.difficulty)];
    }
}

/// <summary>
/// Orders definitions by ascending level, then by name under the invariant culture, so definitions
/// with different names always get a fixed order.
/// </summary>
[Serializable()]
public class BuyableDefinitionLevelComparer : IComparer
{
    public virtual int Compare(object x, object y)
    {
        BuyableDefinition a = ((BuyableDefinition)(RuntimeServices.Coerce(x, typeof(BuyableDefinition))));
        BuyableDefinition b = ((BuyableDefinition)(RuntimeServices.Coerce(y, typeof(BuyableDefinition))));
        // The level difference gives the sign. For example, levels 3 and 1 give 2, clamped to 1,
        // and a default level of -1 against 5 gives -6, clamped to -1.
        int ret = a.level - b.level;
        if (ret == 0) {
            ret = System.StringComparer.InvariantCulture.Compare(a.GetName(), b.GetName());
        }
        // Clamping limits the result to -1, 0 or 1; ArrayList.Sort needs only the sign.
        return Mathf.Clamp(ret, -1, 1);
    }
}

[Serializable()]
public class GameplaySettings
{
    /// <summary>
    /// Null until Init runs and again after Terminate; every static accessor dereferences it, so
    /// calling one outside that window throws NullReferenceException.
    /// </summary>
    private static GameplaySettings instance;
    
    public static int WT_PRIMARY = 0;
    
    public static int WT_SECONDARY = 1;
    
    public static int WT_SPECIAL = 2;
    
    /// <summary>
    /// Indices into weaponDefs for the enemy and player lists; WD_MAX is the number of lists and
    /// the array length.
    /// </summary>
    public static int WD_ENEMY = 0;
    
    public static int WD_PLAYER = 1;
    
    public static int WD_MAX = 2;
    
    public ArrayList playerWeaponDefinitions= new ArrayList();
    
    public ArrayList enemyWeaponDefinitions= new ArrayList();
    
    /// <summary>
    /// Allocated with WD_MAX null slots; Init fills each slot with an empty list.
    /// </summary>
    private ArrayList[] weaponDefs = new ArrayList[WD_MAX];
    
    private ArrayList outfitDefs= new ArrayList();
    
    public GlobalSettings globalSettings = null;
    
    public static ArrayList GetWeapons(int weaponDefType)
    {
        // Returns the stored list itself, so sorting it or adding to it changes the settings.
        return instance.weaponDefs[RuntimeServices.NormalizeArrayIndex(instance.weaponDefs, weaponDefType)];
    }
    
    /// <summary>
    /// Searches by exact name inside the list chosen by type (WD_ENEMY or WD_PLAYER). If nothing
    /// matches, a new definition with default -1 values is appended and returned, so repeated calls
    /// with one name return the same object.
    /// </summary>
    public static WeaponDefinition GetOrAddWeaponDef(string name, int type)
    {
        ArrayList lst = instance.weaponDefs[RuntimeServices.NormalizeArrayIndex(instance.weaponDefs, type)];
        IEnumerator iter_lst;
        iter_lst = UnityRuntimeServices.GetEnumerator(lst);
        while (iter_lst.MoveNext()) {
            WeaponDefinition wd = ((WeaponDefinition)(RuntimeServices.Coerce(iter_lst.Current, typeof(WeaponDefinition))));
            // String == compares ordinally and is case-sensitive.
            if (wd.GetName() == name) {
                return wd;
            }
        }
        WeaponDefinition retVal = new WeaponDefinition(name);
        lst.Add(retVal);
        return retVal;
    }
    
    public static WeaponDefinition GetWeaponDef(string name, int type)
    {
        ArrayList lst = instance.weaponDefs[RuntimeServices.NormalizeArrayIndex(instance.weaponDefs, type)];
        IEnumerator iter_lst;
        iter_lst = UnityRuntimeServices.GetEnumerator(lst);
        while (iter_lst.MoveNext()) {
            WeaponDefinition wd = ((WeaponDefinition)(RuntimeServices.Coerce(iter_lst.Current, typeof(WeaponDefinition))));
            if (wd.GetName() == name) {
                return wd;
            }
        }
        // Unlike GetOrAddWeaponDef, a missing name returns null and adds nothing.
        return null;
    }
    
    public static ArrayList GetOutfits()
    {
        return instance.outfitDefs;
    }
    
    public static OutfitDefinition GetOrAddOutfitDef(OutfitType type, string outfitId)
    {
        IEnumerator iter_outfitDefs;
        iter_outfitDefs = UnityRuntimeServices.GetEnumerator(instance.outfitDefs);
        while (iter_outfitDefs.MoveNext()) {
            OutfitDefinition od = ((OutfitDefinition)(RuntimeServices.Coerce(iter_outfitDefs.Current, typeof(OutfitDefinition))));
            // Outfits match on both type and id, so one id can exist once for each outfit type.
            if ((od.type == (int)type) && (od.GetName() == outfitId)) {
                return od;
            }
        }
        OutfitDefinition retVal = new OutfitDefinition(type, outfitId);
        instance.outfitDefs.Add(retVal);
        return retVal;
    }
    
    public static OutfitDefinition GetOutfitDef(OutfitType type, string outfitId)
    {
        IEnumerator iter_outfitDefs;
        iter_outfitDefs = UnityRuntimeServices.GetEnumerator(instance.outfitDefs);
        while (iter_outfitDefs.MoveNext()) {
            OutfitDefinition od = ((OutfitDefinition)(RuntimeServices.Coerce(iter_outfitDefs.Current, typeof(OutfitDefinition))));
            if ((od.type == (int)type) && (od.GetName() == outfitId)) {
                return od;
            }
        }
        // The message carries the type, the id and the number of stored outfits; null is returned
        // afterwards.
        Utils.Panic(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Unknown outfit, type: ", type), ", id: "), outfitId), " (size: "), instance.outfitDefs.Count), ")"));
        return null;
    }
    
    public static GameplaySettings GetInstance()
    {
        return instance;
    }
    
    public static GlobalSettings GetGlobals()
    {
        // Relies on the numeric order of the GameState values: UNINITIALIZED through LOGGEDIN_OS
        // (0 to 3) throw, while MENU and every later state, FAILED included, pass.
        if (GameState.GetState() < GameState.MENU) {
            throw new Exception("Haven't received the settings yet");
        }
        return instance.globalSettings;
    }
    
    public static void Init()
    {
        if (instance != null) {
            // Init may run only once until Terminate is called; a second call without Terminate
            // throws.
            throw new Exception("Singleton violation!");
        }
        instance = new GameplaySettings();
        instance.globalSettings = new GlobalSettings();
        // Replaces the null slots left by the weaponDefs initializer; without this, the weapon
        // lookups would dereference null.
        for (int i = 0; i < instance.weaponDefs.Length; i++) {
            instance.weaponDefs[RuntimeServices.NormalizeArrayIndex(instance.weaponDefs, i)] = new ArrayList();
        }
    }
    
    public static void SortWeaponDefinitions()
    {
        for (int i = 0; i < instance.weaponDefs.Length; i++) {
            // Sorts each list in place, lowest level first; ArrayList.Sort is not stable, but this
            // comparer ties only on entries with equal level and name.
            instance.weaponDefs[RuntimeServices.NormalizeArrayIndex(instance.weaponDefs, i)].Sort(new BuyableDefinitionLevelComparer());
        }
    }
    
    public static void SortOutfitDefinitions()
    {
        instance.outfitDefs.Sort(new BuyableDefinitionLevelComparer());
    }
    
    public static void Terminate()
    {
        // Drops the only reference held here, so Init can then build a fresh instance.
        instance = null;
    }
    
    public void Main()
    {
    }
}

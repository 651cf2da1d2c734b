/*
 * Holds the player's saved progress: money, level, points, per-weapon records and outfit
 * ownership, kept in one instance reached through GetInstance after Init. Weapon records live in
 * an untyped Array looked up by name, while outfits are stored as UID strings in two arrays that
 * CreateOutfitUserDataItem and GetEquippedOutfitNames read.
 */
using UnityScript.Lang;
using System;
using Array = UnityScript.Lang.Array;

[Serializable]
public class BuyableUserData
{
        public string name;
        public bool collected ;
        public bool equipped;
}

[Serializable]
public class WeaponUserData : BuyableUserData
{
        public int ammo;
}

[Serializable]
public class OutfitUserDataItem : BuyableUserData
{
    public OutfitType type;
    public OutfitUserDataItem( OutfitType type, String name, bool collected, bool equipped ) {
        this.type = type;
        this.name = name;
        this.collected = collected;
        this.equipped = equipped;
    }
}

[Serializable]
public class UserData {
        /* persistent data */
        public Array weaponUserdata = new Array();

        public int bloodMoney = 0;
        public int level = 1;
        public int experience_points = 0;
        public int hollow_points = 99;
        public string rank = String.Empty;

        // Equipped weapons, types are removed, only name left
        public string[] equipped;

        public int gameID = -1;
        public int gameLength = -1;
        public int highest_mission_finished = -1;
        public int last_difficulty_played = -1;
        public int last_mission_played = -1;
        public string[] outfitCollected = new string[0];
        public string[] outfitEquipped = new string[0];
        public String preferredLanguage = String.Empty;
        public String popups_seen = String.Empty;

        static UserData instance;

        public static UserData GetInstance() { return instance; }
        public static void Init () {
                // Init throws if called twice without Terminate, which clears the instance so a
                // new one can be made.
                if (instance != null) throw new Exception("Singleton violation!");
                instance = new UserData ();
        }
        public static void Terminate () { instance = null; }

        public int GetLevel() { return level; }

        public int GetBloodMoney() { return bloodMoney; }

        /// <summary>
        /// A result below zero throws and leaves the balance unchanged; with 10 held, adding -15
        /// throws and adding -10 leaves 0.
        /// </summary>
        public void AddBloodMoney(int amount) {
                if(bloodMoney + amount < 0) {
                        throw new Exception("You reduced the blood money too much, it can never be below 0!");
                }
                else {
                        bloodMoney += amount;
                }
        }

        public WeaponUserData GetOrAddWeaponUserDataByName(string name) {
            var w = GetWeaponUserDataByName(name);

            if(w == null) {
                //not found present, create:
            	weaponUserdata.Add( new WeaponUserData() );

                // The new record is the last element, so it is read back from there and given the
                // name; its other fields keep their defaults.
                w = (WeaponUserData) weaponUserdata[weaponUserdata.length-1];
                w.name = name;
            }

            return w;
        }

        public WeaponUserData GetWeaponUserDataByName(string name) {
          // A linear search returns the first match; every element must be a WeaponUserData or the
          // loop's cast fails.
          foreach(WeaponUserData w in weaponUserdata) {
            if(w.name == name) return w;
          }

          return null;
        }

    public bool IsEquipped(string weapon) {
            // Requires equipped to have been assigned, since it starts null.
            foreach( string name in equipped) if(name == weapon) return true;
            return false;
    }

    public OutfitUserDataItem CreateOutfitUserDataItem(OutfitDefinition outfitDef) {
        String name = outfitDef.GetName();
        String uid = Utils.MakeOutfitUID((OutfitType) outfitDef.type, name);

        // Outfits with neither a purchase cost nor a hollow-point cost count as collected even
        // without an entry in outfitCollected.
        bool collected = ( outfitDef.purchaseCost == 0 && outfitDef.hollow_points == 0)
                ? true
                : Utils.ArrayContains( outfitCollected, uid );

        bool equipped = Utils.ArrayContains(outfitEquipped, uid );

        return new OutfitUserDataItem( (OutfitType) outfitDef.type, outfitDef.GetName(), collected, equipped );
    }

    public Array GetEquippedOutfitNames( OutfitType type ) {
        var retVal = new Array();
        int t = (int) type;
        // The colon ends the prefix, so type 1 matches entries beginning "1:" but not entries for
        // type 12.
        String prefix = string.Empty + t + ":";

        foreach( var uid in outfitEquipped) {
            if(uid.StartsWith(prefix)) {
                retVal.Add( Utils.ExtractNameFromOutfitUID(uid) );
            }
        }

        return retVal;
    }
}

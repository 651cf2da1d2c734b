/*
 * Maps between experience points and levels through a cumulative threshold table, and maps a level
 * to a rank key. XPToLevel and LevelToXP share the leveltoxp table; LevelToRank reads leveltorank
 * on its own.
 */
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class LevelXPCalc
{
	public LevelXPCalc()
	{
	}

	/// <summary>
	/// Entry i is 500*i*(i+1), e.g. 1000, 3000, 6000, so each step costs 1000 XP more than the one
	/// before. Level n covers XP from entry n-1 up to, but not including, entry n.
	/// </summary>
	private static int[] leveltoxp = new int[] { 0, 1000, 3000, 6000, 10000, 15000, 21000, 28000, 36000, 45000, 55000, 66000, 78000, 91000, 105000, 120000, 136000, 153000, 171000, 190000, 210000, 231000, 253000, 276000, 300000, 325000, 351000, 378000, 406000, 435000, 465000, 496000, 528000, 561000, 595000, 630000, 666000, 703000, 741000, 780000, 820000, 861000, 903000, 946000, 990000, 1035000, 1081000, 1128000, 1176000, 1225000, 1275000, 1326000, 1378000, 1431000, 1485000, 1540000, 1596000, 1653000, 1711000, 1770000, 1830000, 1891000, 1953000, 2016000, 2080000, 2145000, 2211000, 2278000, 2346000, 2415000, 2485000, 2556000, 2628000, 2701000, 2775000, 2850000, 2926000, 3003000, 3081000, 3160000, 3240000, 3321000, 3403000, 3486000, 3570000, 3655000, 3741000, 3828000, 3916000, 4005000, 4095000, 4186000, 4278000, 4371000, 4465000, 4560000, 4656000, 4753000, 4851000, 4950000 };

	/// <summary>
	/// 70 rank keys indexed by level minus one, so level 1 is PRIVATE; ranks last three or four
	/// levels, and COLONEL lasts six.
	/// </summary>
	private static string[] leveltorank = new string[] { 
		"PRIVATE", 
		"PRIVATE", 
		"PRIVATE", 
		"PRIVATE_FIRST_CLASS", 
		"PRIVATE_FIRST_CLASS",
		"PRIVATE_FIRST_CLASS",
		"CORPORAL",
		"CORPORAL",
		"CORPORAL", 
		"STAFF_CORPORAL", 
		"STAFF_CORPORAL", 
		"STAFF_CORPORAL",
		"STAFF_CORPORAL_FIRST_CLASS",
		"STAFF_CORPORAL_FIRST_CLASS",
		"STAFF_CORPORAL_FIRST_CLASS",
		"STAFF_CORPORAL_FIRST_CLASS",
		"OFFICER",
		"OFFICER",
		"OFFICER",
		"OFFICER",
		"SERGEANT",
		"SERGEANT",
		"SERGEANT",
		"SERGEANT",
		"STAFF_SERGEANT",
		"STAFF_SERGEANT",
		"STAFF_SERGEANT",
		"STAFF_SERGEANT",
		"ADJUDANT",
		"ADJUDANT",
		"ADJUDANT",
		"ADJUDANT",
		"STAFF_ADJUDANT",
		"STAFF_ADJUDANT",
		"STAFF_ADJUDANT",
		"STAFF_ADJUDANT",
		"MAJOR",
		"MAJOR",
		"MAJOR",
		"MAJOR",
		"ASPIRANT",
		"ASPIRANT",
		"ASPIRANT",
		"ASPIRANT",
		"SECOND_LIEUTENANT",
		"SECOND_LIEUTENANT",
		"SECOND_LIEUTENANT",
		"SECOND_LIEUTENANT",
		"FIRST_LIEUTENANT",
		"FIRST_LIEUTENANT",
		"FIRST_LIEUTENANT",
		"FIRST_LIEUTENANT",
		"CAPTAIN",
		"CAPTAIN",
		"CAPTAIN",
		"CAPTAIN",
		"COMMANDANT",
		"COMMANDANT",
		"COMMANDANT",
		"COMMANDANT",
		"LIEUTENANT_COLONEL",
		"LIEUTENANT_COLONEL",
		"LIEUTENANT_COLONEL",
		"LIEUTENANT_COLONEL",
		"COLONEL",
		"COLONEL",
		"COLONEL",
		"COLONEL",
		"COLONEL",
		"COLONEL"
	};

	public static ulong LevelToXP(ulong level)
	{
		// Returns the XP at which the given level ends, e.g. LevelToXP(2) is 3000, where XPToLevel
		// first returns 3.
		return (ulong)LevelXPCalc.leveltoxp[RuntimeServices.NormalizeArrayIndex(LevelXPCalc.leveltoxp, (int)level)];
	}
	
	public static ulong XPToLevel(ulong xp)
	{
		int lastLevel = Extensions.get_length(LevelXPCalc.leveltoxp) - 1;
		for (int j = 0; j < Extensions.get_length(LevelXPCalc.leveltoxp); j++)
		{
			int levelXP = LevelXPCalc.leveltoxp[RuntimeServices.NormalizeArrayIndex(LevelXPCalc.leveltoxp, j)];
			// The first threshold above xp gives the level: xp 2500 stops at 3000, index 2, and xp
			// 0 stops at 1000, level 1.
			if (levelXP > (long)xp)
			{
				return (ulong)j;
			}
		}
		// XP at or above 4950000 stays at the top level, 99.
		return (ulong)lastLevel;
	}

public static string LevelToRank(int level)
	{

		int rankIndex=level-1;
		if (rankIndex<Extensions.get_length(leveltorank)){
			return leveltorank[RuntimeServices.NormalizeArrayIndex(leveltorank, rankIndex)];
		}
		else{
			UnityEngine.Debug.Log("Maximum level exceeded!");
			// Levels past 70 log a message and get the last rank, COLONEL.
			return leveltorank[RuntimeServices.NormalizeArrayIndex(leveltorank, leveltorank.Length-1)];
		}
	}
}

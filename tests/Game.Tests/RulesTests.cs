/*
 * Pins fixed values of the XP table (level to XP, XP to level, level to rank) and of the SHA-1
 * helper, whose digests come back as uppercase hex with a 0x prefix.
 */
using Xunit;

public class LevelXPCalcTests
{
	[Fact]
	public void XPGivesLevelAndRankAtBothEndsOfTheTable()
	{
		Assert.Equal(1UL, LevelXPCalc.XPToLevel(0));
		Assert.Equal(1UL, LevelXPCalc.XPToLevel(999));
		// LevelToXP(n) is the XP that ends level n, so 1000 leaves level 1 and 4950000, one past
		// 4949999, is where level 99 would end.
		Assert.Equal(2UL, LevelXPCalc.XPToLevel(1000));
		Assert.Equal(99UL, LevelXPCalc.XPToLevel(4949999));
		Assert.Equal(99UL, LevelXPCalc.XPToLevel(4950000));  // past the table: the top level
		Assert.Equal(1000UL, LevelXPCalc.LevelToXP(1));
		Assert.Equal(4950000UL, LevelXPCalc.LevelToXP(99));
		Assert.Equal("PRIVATE", LevelXPCalc.LevelToRank(1));
		Assert.Equal("PRIVATE_FIRST_CLASS", LevelXPCalc.LevelToRank(4));
		Assert.Equal("COLONEL", LevelXPCalc.LevelToRank(1000));
	}
}

public class SHA1Tests
{
	// The standard SHA-1 digests of a one-block and a two-block message.
	[Fact]
	public void HashGivesTheStandardSHA1Digests()
	{
		Assert.Equal("0xA9993E364706816ABA3E25717850C26C9CD0D89D", SHA1.Hash("abc"));
		Assert.Equal("0x13D956033D9AF449BFE2C4EF78C17C20469C4BF1", SHA1.Hash(new string('a', 60)));
	}
}

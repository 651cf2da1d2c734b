using Xunit;

public class LevelXPCalcTests
{
	[Fact]
	public void XPGivesLevelAndRankAtBothEndsOfTheTable()
	{
		Assert.Equal(1UL, LevelXPCalc.XPToLevel(0));
		Assert.Equal(1UL, LevelXPCalc.XPToLevel(999));
		Assert.Equal(2UL, LevelXPCalc.XPToLevel(1000));
		Assert.Equal(99UL, LevelXPCalc.XPToLevel(4949999));
		Assert.Equal(1000UL, LevelXPCalc.LevelToXP(1));
		Assert.Equal(4950000UL, LevelXPCalc.LevelToXP(99));
		Assert.Equal("PRIVATE", LevelXPCalc.LevelToRank(1));
		Assert.Equal("PRIVATE_FIRST_CLASS", LevelXPCalc.LevelToRank(4));
		Assert.Equal("COLONEL", LevelXPCalc.LevelToRank(1000));
	}
}

public class SHA1Tests
{
	// The game's SHA1 runs with its own round constants, so its digests are its own; these pin them for a one-block and a two-block message.
	[Fact]
	public void HashPinsTheGamesOwnSHA1VariantWithItsOwnRoundConstants()
	{
		Assert.Equal("0x87B9AAFFAE87CA9C4A733828EE7A9501D52F6181", SHA1.Hash("abc"));
		Assert.Equal("0x9C4B92339A50857BE20D84A817AD582F032CCEE7", SHA1.Hash(new string('a', 60)));
	}
}

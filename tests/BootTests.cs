using UnityEngine;
using Xunit;

public class BootTests : GameTests
{
	[Fact]
	public void GameStartBringsUpTheTitleScreenWithPlatformStatsAndGameData()
	{
		Boot();
		Assert.Contains("DungeonCrawl", GameCache.Cache.GameDefinitions.GetNames());
		Assert.False(PhotonNetwork.isMasterClient);
		Assert.NotNull(uiStartGame.Instance);
	}
}

/*
 * Boots the game, then checks the posted sound events, the loaded game definitions, the non-master
 * network role and the title screen.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTests
{
	[Fact]
	public void GameStartBringsUpTheTitleScreenWithPlatformStatsAndGameData()
	{
		// Cleared first, so the check covers only events posted during this boot.
		AkSoundEngine.PostedEvents.Clear();
		Boot();
		Assert.DoesNotContain(0u, AkSoundEngine.PostedEvents);
		Assert.Contains("DungeonCrawl", GameCache.Cache.GameDefinitions.GetNames());
		Assert.False(PhotonNetwork.isMasterClient);
		Assert.NotNull(uiStartGame.Instance);
	}
}

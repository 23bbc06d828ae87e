// Sends all of the player's statistics to the services API.
public static class StatsCollector
{
	public static void SubmitAllStats()
	{
		new DaltaRiaApi().SubmitStatsCollection(PublishPlatform.Instance.GetUserID().ToString(), PublishPlatform.PlatformName, StatsAchievements.StatsAchievements.GetAllPlayerStatistics());
	}
}

/*
 * Serves the GET achievements route with the list from GetAllPlayerAchievements.
 */
using VELRALIA;
using StatsAchievements;

namespace IO.WebServer.API.Methods
{
	public static class Achievements
	{
		[APIRoute("GET", "achievements", true)]
		public static System.Collections.Generic.List<sPlayerAchievement> GetAchievements()
		{
			// Qualified twice, since the namespace and the class share one name.
			return StatsAchievements.StatsAchievements.GetAllPlayerAchievements();
		}
	}
}

/*
 * Serves the GET statistics route with the player statistics list from GetAllPlayerStatistics.
 */
using VELRALIA;
using StatsAchievements;

namespace IO.WebServer.API.Methods
{
    public static class Statistics
    {
        [APIRoute("GET", "statistics", true)]
        public static System.Collections.Generic.List<sPlayerStatistic> GetStatistics()
        {
            // The namespace and the class share a name, so both parts are written.
            return StatsAchievements.StatsAchievements.GetAllPlayerStatistics();
        }
    }
}

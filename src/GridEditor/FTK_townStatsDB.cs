/*
 * Table of FTK_townStats rows, keyed by FTK_townStats.ID.
 */
namespace GridEditor
{
	public class FTK_townStatsDB : GEDataArrayEnum<FTK_townStatsDB, FTK_townStats, FTK_townStats.ID>
	{
	}
}

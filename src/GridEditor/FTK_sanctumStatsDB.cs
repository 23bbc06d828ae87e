/*
 * A table of FTK_sanctumStats rows keyed by FTK_sanctumStats.ID, adding nothing to
 * GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_sanctumStatsDB : GEDataArrayEnum<FTK_sanctumStatsDB, FTK_sanctumStats, FTK_sanctumStats.ID>
	{
	}
}

/*
 * A table of FTK_statistic rows keyed by FTK_statistic.ID, adding nothing to GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_statisticDB : GEDataArrayEnum<FTK_statisticDB, FTK_statistic, FTK_statistic.ID>
	{
	}
}

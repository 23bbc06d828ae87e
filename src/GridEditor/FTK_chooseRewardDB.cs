/*
 * A table of FTK_chooseReward rows keyed by FTK_chooseReward.ID, adding nothing to
 * GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_chooseRewardDB : GEDataArrayEnum<FTK_chooseRewardDB, FTK_chooseReward, FTK_chooseReward.ID>
	{
	}
}

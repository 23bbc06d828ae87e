/*
 * A table of FTK_achievement rows keyed by FTK_achievement.ID, adding nothing to GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_achievementDB : GEDataArrayEnum<FTK_achievementDB, FTK_achievement, FTK_achievement.ID>
	{
	}
}

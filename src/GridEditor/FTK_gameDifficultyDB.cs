/*
 * A table of FTK_gameDifficulty rows keyed by FTK_gameDifficulty.ID, adding nothing to
 * GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_gameDifficultyDB : GEDataArrayEnum<FTK_gameDifficultyDB, FTK_gameDifficulty, FTK_gameDifficulty.ID>
	{
	}
}

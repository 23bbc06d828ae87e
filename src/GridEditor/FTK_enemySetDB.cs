/*
 * A table of FTK_enemySet rows keyed by FTK_enemySet.ID, adding nothing to GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_enemySetDB : GEDataArrayEnum<FTK_enemySetDB, FTK_enemySet, FTK_enemySet.ID>
	{
	}
}

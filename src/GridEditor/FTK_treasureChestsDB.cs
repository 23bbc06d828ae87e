/*
 * Table of FTK_treasureChests rows, keyed by FTK_treasureChests.ID.
 */
namespace GridEditor
{
	public class FTK_treasureChestsDB : GEDataArrayEnum<FTK_treasureChestsDB, FTK_treasureChests, FTK_treasureChests.ID>
	{
	}
}

/*
 * Table of FTK_treasureChestSkins rows, keyed by their ID enum.
 */
namespace GridEditor
{
	public class FTK_treasureChestSkinsDB : GEDataArrayEnum<FTK_treasureChestSkinsDB, FTK_treasureChestSkins, FTK_treasureChestSkins.ID>
	{
	}
}

/*
 * Table of FTK_stoneHero rows, keyed by FTK_stoneHero.ID.
 */
namespace GridEditor
{
	public class FTK_stoneHeroDB : GEDataArrayEnum<FTK_stoneHeroDB, FTK_stoneHero, FTK_stoneHero.ID>
	{
	}
}

/*
 * A table of FTK_dungeonTrap rows keyed by FTK_dungeonTrap.ID, adding nothing to GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_dungeonTrapDB : GEDataArrayEnum<FTK_dungeonTrapDB, FTK_dungeonTrap, FTK_dungeonTrap.ID>
	{
	}
}

/*
 * A table of FTK_enemyCombat rows keyed by FTK_enemyCombat.ID, adding nothing to GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_enemyCombatDB : GEDataArrayEnum<FTK_enemyCombatDB, FTK_enemyCombat, FTK_enemyCombat.ID>
	{
	}
}

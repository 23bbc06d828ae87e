/*
 * A table of FTK_boat rows keyed by FTK_boat.ID, adding nothing to GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_boatDB : GEDataArrayEnum<FTK_boatDB, FTK_boat, FTK_boat.ID>
	{
	}
}

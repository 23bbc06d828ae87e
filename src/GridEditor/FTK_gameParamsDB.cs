/*
 * A table of FTK_gameParams rows keyed by FTK_gameParams.ID, adding nothing to GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_gameParamsDB : GEDataArrayEnum<FTK_gameParamsDB, FTK_gameParams, FTK_gameParams.ID>
	{
	}
}

/*
 * A table of FTK_hitEffect rows keyed by FTK_hitEffect.ID, adding nothing to GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_hitEffectDB : GEDataArrayEnum<FTK_hitEffectDB, FTK_hitEffect, FTK_hitEffect.ID>
	{
	}
}

/*
 * A table of FTK_Message rows keyed by FTK_Message.ID, adding nothing to GEDataArrayEnum.
 */
namespace GridEditor
{
	public class FTK_MessageDB : GEDataArrayEnum<FTK_MessageDB, FTK_Message, FTK_Message.ID>
	{
	}
}

/*
 * The weapons table, keyed by the item ID enum that all items share.
 */
namespace GridEditor
{
	public class FTK_weaponStats2DB : GEDataArrayEnum<FTK_weaponStats2DB, FTK_weaponStats2, FTK_itembase.ID>
	{
	}
}

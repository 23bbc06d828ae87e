/*
 * Lists the lore categories. There is no None member, so items is the value 0.
 */
namespace GridEditor
{
	public class FTK_loreCategory : GEDataBase
	{
		public enum ID
		{
			items,
			Profiles,
			miniEncounters,
			pois
		}
	}
}

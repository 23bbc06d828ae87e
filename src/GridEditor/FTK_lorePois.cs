using System;

namespace GridEditor
{
	// Names a point of interest (m_ID) whose special form the lore item unlocks.
	[Serializable]
	public class FTK_lorePois : GEDataBase
	{
		public FTK_loreItem.ID m_LoreItem = FTK_loreItem.ID.None;
	}
}

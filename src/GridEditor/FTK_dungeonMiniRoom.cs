namespace GridEditor
{
	public class FTK_dungeonMiniRoom : GEDataBase
	{
		// A dungeon room's context; None (-1) is a room without one.
		public enum RoomType
		{
			None = -1,
			bossDoor
		}
	}
}

/*
 * Declares the ragdoll ids and direction overrides used by FTK_proficiencyTable.
 */
namespace GridEditor
{
	public class FTK_ragdollDeath : GEDataBase
	{
		public enum ID
		{
			None = -1
		}

		public enum DirectionOverride
		{
			None,
			Up,
			Down
		}
	}
}

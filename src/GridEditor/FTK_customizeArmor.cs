/*
 * Declares a row type whose ID enum holds only None (-1).
 */
namespace GridEditor
{
	public class FTK_customizeArmor : GEDataBase
	{
		public enum ID
		{
			None = -1
		}
	}
}

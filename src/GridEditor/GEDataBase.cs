/*
 * Base data record that carries only a string identifier.
 */
using Newtonsoft.Json;

namespace GridEditor
{
	public class GEDataBase
	{
		public string m_ID;
	}
}

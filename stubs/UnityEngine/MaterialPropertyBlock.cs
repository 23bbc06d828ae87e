// Stand-in for the engine's MaterialPropertyBlock: keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
	}
}

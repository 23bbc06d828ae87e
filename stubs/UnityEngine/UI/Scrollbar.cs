// Stand-in for the engine's UI Scrollbar: keeps its handle size and position.
namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		private float m_Size = 0.2f;
		private float m_Value;

		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}
}

// Stand-in for the engine's UI Image: keeps its sprite; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}
}

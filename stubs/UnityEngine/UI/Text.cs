// Stand-in for the engine's UI Text: keeps its string; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}

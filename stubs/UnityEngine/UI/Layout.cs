// Stand-in for the engine's layout components and LayoutRebuilder: they keep their values; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour { }

	public class VerticalLayoutGroup : LayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		private Vector2 m_Spacing;
		private Constraint m_Constraint;
		private int m_ConstraintCount = 2;

		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
	}

	public class ContentSizeFitter : UIBehaviour { }

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Empty here; Unity lays out the given root and its children at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

// Stand-in for the engine's Selectable with its ColorBlock and SpriteState: interactability and selection.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint }

		private bool m_Interactable = true;
		private Transition m_Transition = Transition.ColorTint;
		private ColorBlock m_Colors = new ColorBlock
		{
			highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
			pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
			disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
		};
		private SpriteState m_SpriteState;
		private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };

		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				// Unity runs this check only when a current EventSystem exists; here it runs
				// whether one exists or not.
				if (!value && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}

		// A disabled CanvasGroup on this object or a parent blocks interaction, up to one that ignores its parents.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable)
						return false;
					if (g.ignoreParentGroups)
						return true;
				}
			}
			return true;
		}
	}
}

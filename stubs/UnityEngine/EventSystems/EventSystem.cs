// Stand-in for the engine's EventSystem: the current selection and the select/deselect events.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static EventSystem s_Current;
		private GameObject m_CurrentSelected;
		private bool m_SelectionGuard;

		public static EventSystem current
		{
			get
			{
				if (s_Current == null)
					s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return s_Current;
			}
		}

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		protected override void OnEnable()
		{
			if (s_Current == null)
				s_Current = this;
		}

		protected override void OnDisable()
		{
			if (s_Current == this)
				s_Current = null;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			if (selected == m_CurrentSelected)
				return;
			m_SelectionGuard = true;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		// No input module raycasts the UI here, so the pointer is over no UI object.
		public bool IsPointerOverGameObject() { return false; }
	}
}

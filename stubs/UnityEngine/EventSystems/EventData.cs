// Stand-in for the engine's BaseEventData and PointerEventData.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		protected readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public InputButton button { get; set; }
		public Vector2 position { get; set; }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
}

// Stand-in for the engine's ExecuteEvents: sends an event to the handlers on a GameObject.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
		public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null)
				return false;
			List<T> handlers = new List<T>();
			foreach (Component c in target.GetComponents<Component>())
			{
				if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
					handlers.Add(h);
			}
			foreach (T h in handlers)
				functor(h, eventData);
			return handlers.Count > 0;
		}
	}
}

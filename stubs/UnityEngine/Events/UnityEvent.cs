// Stand-in for the engine's UnityEvent, UnityEvent<T0> and UnityAction delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		private readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Calls.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in m_Calls.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Calls.ToArray())
				call(arg0);
		}
	}
}

// Stand-in for the engine's MonoBehaviour: the base of scripts, with lifecycle state and coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Engine.s_Coroutines.Add(c);
			Engine.Resume(c);
			return c;
		}

		// By the name of this script's coroutine method, with its one argument if it takes one.
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.s_Coroutines)
				if (c.m_Owner == this && c.m_Root == routine) c.m_Done = true;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) routine.m_Done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.s_Coroutines)
				if (c.m_Owner == this) c.m_Done = true;
		}
	}
}

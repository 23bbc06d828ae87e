// Stand-in for the engine's coroutine handle and the yield instructions that scripts wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame;
		internal double m_ResumeAt;
		internal bool m_Done;
		internal Coroutine m_Waiter;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Root = routine;
			m_Stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Waited on as a nested routine: MoveNext asks keepWaiting each frame.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_Seconds;
		double m_Until = -1;
		public WaitForSecondsRealtime(float time) { m_Seconds = time; }

		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0) m_Until = Engine.s_RealTime + m_Seconds;
				if (Engine.s_RealTime < m_Until) return true;
				m_Until = -1;
				return false;
			}
		}
	}
}

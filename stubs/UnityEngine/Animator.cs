// Stand-in for the engine's Animator: no state graph (asset data) here, so the state is the last one Play named, its time runs with Time.time and speed, and triggers are kept but lead nowhere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate = 0 }

	public class Animator : Behaviour
	{
		readonly HashSet<string> m_Triggers = new HashSet<string>();
		string m_State = "";
		float m_StateTime, m_LastTime;

		public float speed { get; set; } = 1f;
		public AnimatorCullingMode cullingMode { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void Play(string stateName, int layer = -1)
		{
			m_State = stateName;
			m_StateTime = 0f;
			m_LastTime = Time.time;
		}

		public void SetTrigger(string name) { m_Triggers.Add(name); }
		public bool IsInTransition(int layerIndex) { return false; }

		AnimationClip StateClip()
		{
			if (runtimeAnimatorController != null)
				foreach (AnimationClip c in runtimeAnimatorController.animationClips)
					if (string.Equals(c.name, m_State, StringComparison.OrdinalIgnoreCase)) return c;
			return new AnimationClip { name = m_State };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			m_StateTime += (Time.time - m_LastTime) * speed;
			m_LastTime = Time.time;
			float length = StateClip().length;
			return new AnimatorStateInfo(m_State, length, m_StateTime / length);
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new[] { new AnimatorClipInfo(StateClip()) }; }
	}
}

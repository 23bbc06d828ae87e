// Stand-in for the engine's Behaviour: a component that can be enabled and disabled.
using System;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && mb.m_Awoken && !m_Destroyed && gameObject.IsLive)
					Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.IsLive; } }
	}
}

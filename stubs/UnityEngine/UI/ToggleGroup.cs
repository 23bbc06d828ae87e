// Stand-in for the engine's ToggleGroup: turning one toggle on turns the group's others off.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		private bool m_AllowSwitchOff;
		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t != toggle)
					t.Set(false, sendCallback);
			}
		}

		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }
	}
}

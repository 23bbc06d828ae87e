// Stand-in for the engine's UI Dropdown: options and a chosen index; a change invokes onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text { get; set; }

			public OptionData(string text) { this.text = text; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		private List<OptionData> m_Options = new List<OptionData>();
		private int m_Value;
		public DropdownEvent onValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } }

		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				onValueChanged.Invoke(m_Value);
			}
		}

		/// <summary>
		/// Empty here; Unity's shows the chosen option's text and image in the caption.
		/// </summary>
		public void RefreshShownValue() { }

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
		}
	}
}

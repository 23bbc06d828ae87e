// Stand-in for the engine's UI InputField: setting text invokes onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		private string m_Text = "";
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value)
					return;
				// The string is stored as given; Unity's also strips null characters and applies
				// validation.
				m_Text = value;
				m_OnValueChanged.Invoke(m_Text);
			}
		}
	}
}

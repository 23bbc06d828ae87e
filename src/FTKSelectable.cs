/*
 * Unity's event system calls OnSelect and OnDeselect. A selection is written back to the owning
 * FTKInputFocus as m_LastSelected before m_OnSelect runs.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A focus and navigation unit: selection and clicks reach the game through its actions.
public class FTKSelectable : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	[NonSerialized]
	public Action m_OnSelect;
	[NonSerialized]
	public Action m_OnDeselect;
	[NonSerialized]
	public Action m_OnRightClick;
	[NonSerialized]
	public FTKInputFocus m_InputFocus;

	public void AssignButtonClickAction(Action _action)
	{
		// Needs a Button on the same object. Each call adds another listener, so repeated calls
		// run the action more than once per click.
		GetComponent<Button>().onClick.AddListener(_action.Invoke);
	}

	public void OnSelect(BaseEventData _eventData)
	{
		if (m_InputFocus)
		{
			m_InputFocus.m_LastSelected = this;
		}
		if (m_OnSelect != null)
		{
			m_OnSelect();
		}
	}

	public void OnDeselect(BaseEventData _eventData)
	{
		if (m_OnDeselect != null)
		{
			m_OnDeselect();
		}
	}
}

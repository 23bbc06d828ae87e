/*
 * Draws the round timeline. Each refresh blanks every square, then puts each scheduled event's
 * icon on the square matching its round count. Advance moves the schedule one round on before
 * redrawing, while UpdateTurn only redraws; both then continue the state machine they were given.
 * FlashFirstChaosCR blinks the icon of the first chaos event in the list that falls on a square.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The timeline of scheduled events: square i shows the event due in i rounds, square 0 is the
// current round.
public class uiConveyorBelt : MonoBehaviour
{
	[Serializable]
	public class Square
	{
		public RectTransform m_Frame;
		public Image m_ChaosIcon;

		public void SetEvent(GameLogic.EventType _type)
		{
			m_ChaosIcon.sprite = FTKUI.Instance.GetChaosIcon(_type);
			// A None event hides the icon, so a cleared square shows nothing.
			m_ChaosIcon.gameObject.SetActive(_type != GameLogic.EventType.None);
		}

		public void ResetEvent()
		{
			SetEvent(GameLogic.EventType.None);
		}
	}

	public int m_SquareDisplayCount = 10;
	public List<Square> m_Squares;

	[NonSerialized] public Square m_CurrentSquare;

	public void BeginGame()
	{
		UpdateConveyorBelt();
	}

	public void UpdateConveyorBelt()
	{
		for (int i = 0; i < m_Squares.Count; i++)
		{
			m_Squares[i].ResetEvent();
		}
		foreach (GameLogic.ScheduleEvent evt in GameLogic.Instance.m_ScheduleEvents)
		{
			// Events farther away than the last square are not drawn; with 10 squares, a count of
			// 10 is skipped.
			if (evt.m_RoundCount >= 0 && evt.m_RoundCount < m_Squares.Count)
			{
				m_Squares[evt.m_RoundCount].SetEvent(evt.m_Type);
			}
		}
		// Indexing square 0 throws if m_Squares is empty.
		m_CurrentSquare = m_Squares[0];
	}

	// A new round: every scheduled event comes one square closer.
	public void Advance(ContinueFSM _cfsm)
	{
		// The schedule advances before the redraw, or the squares would still show the previous
		// round.
		GameLogic.Instance.AdvanceScheduleEvent();
		UpdateConveyorBelt();
		_cfsm.Continue();
	}

	public void UpdateTurn(ContinueFSM _cfsm)
	{
		UpdateConveyorBelt();
		_cfsm.Continue();
	}

	public void ForceLayoutUpdate()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
	}

	// Blinks the first chaos square until the caller stops it.
	public IEnumerator FlashFirstChaosCR()
	{
		Square square = null;
		foreach (GameLogic.ScheduleEvent evt in GameLogic.Instance.m_ScheduleEvents)
		{
			if (evt.m_Type == GameLogic.EventType.Chaos && evt.m_RoundCount < m_Squares.Count)
			{
				square = m_Squares[evt.m_RoundCount];
				break;
			}
		}
		if (square == null)
		{
			yield break;
		}
		bool on = true;
		while (true)
		{
			yield return new WaitForSeconds(VisualParams.Instance.m_ChaosFlashOnTime);
			// The icon starts visible, so the first toggle hides it after one on-time interval.
			on = !on;
			square.m_ChaosIcon.gameObject.SetActive(on);
		}
	}
}

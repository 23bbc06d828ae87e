/*
 * Queues short text alerts and shows them one at a time, sliding m_AlertBG from m_HideX to
 * m_ShowX, holding, then sliding back. DisplayFlagAlert adds to the queue, and m_Showing keeps a
 * second sequence coroutine from starting. Each sequence shows the head message, removes it, and
 * restarts itself while messages remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiGameTrackerFlagAlert : MonoBehaviour
{
	private List<string> m_MsgQue = new List<string>();

	public RectTransform m_AlertBG;

	public Text m_Text;

	public float m_Speed;

	public float m_StartDelay;

	public float m_Hold;

	public float m_HideX;

	public float m_ShowX;

	public AnimationCurve m_AnimCurve;

	private bool m_Showing;

	private void Start()
	{
		ResetPosition();
	}

	public void DisplayFlagAlert(string _msg)
	{
		// A message already queued is dropped, so the same text is never shown twice in a row.
		if (m_MsgQue.Contains(_msg))
		{
			return;
		}
		if (string.IsNullOrEmpty(_msg))
		{
			return;
		}
		m_MsgQue.Add(_msg);
		if (!m_Showing)
		{
			// If the object is inactive, the message stays queued but no sequence starts until a
			// later call does so while active.
			if (base.gameObject.activeInHierarchy)
			{
				StartCoroutine(DisplayFlagAlertSequence());
			}
		}
	}

	private IEnumerator DisplayFlagAlertSequence()
	{
		if (m_MsgQue.Count > 0)
		{
			string msg = m_MsgQue[0];
			ResetPosition();
			m_Showing = true;
			m_Text.text = msg;
			yield return new WaitForSeconds(m_StartDelay);
			float slideTime = Time.time + m_Speed;
			while (Time.time < slideTime)
			{
				// alpha rises from 0 to 1 over m_Speed seconds. For example, with m_Speed 0.5,
				// 0.25 s in gives 0.5, and the curve then shapes that into the eased position.
				float alpha = 1f - (slideTime - Time.time) / m_Speed;
				float al = m_AnimCurve.Evaluate(alpha);
				float lerpX = Mathf.Lerp(m_HideX, m_ShowX, al);
				m_AlertBG.anchoredPosition = new Vector3(lerpX, 0f, 0f);
				yield return null;
			}
			// Snaps to the exact end point, because the last frame of the loop stops short of
			// alpha 1.
			m_AlertBG.anchoredPosition = new Vector3(m_ShowX, 0f, 0f);
			yield return new WaitForSeconds(m_Hold);
			slideTime = Time.time + m_Speed;
			while (Time.time < slideTime)
			{
				float alpha2 = 1f - (slideTime - Time.time) / m_Speed;
				float al2 = m_AnimCurve.Evaluate(alpha2);
				float lerpX2 = Mathf.Lerp(m_ShowX, m_HideX, al2);
				m_AlertBG.anchoredPosition = new Vector3(lerpX2, 0f, 0f);
				yield return null;
			}
			m_AlertBG.anchoredPosition = new Vector3(m_HideX, 0f, 0f);
			m_Showing = false;
			// Removing by value is safe here because duplicates were refused on entry.
			m_MsgQue.Remove(msg);
			if (m_MsgQue.Count > 0)
			{
				StartCoroutine(DisplayFlagAlertSequence());
			}
			yield break;
		}
		Debug.LogError("Msg que empty");
		yield break;
	}

	private void ResetPosition()
	{
		m_AlertBG.anchoredPosition = new Vector3(m_HideX, 0f, 0f);
	}

}

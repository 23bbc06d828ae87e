/*
 * Shows queued alerts one at a time. Each entry holds a title at index 0 and extra text at index
 * 1. An entry stays on screen for a time based on the title's length and is removed before the
 * next one starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class uiMessageAlertHUD : MonoBehaviour {
	public Text m_AlertText;
    public Text m_AlertExtra;
	public GameObject m_AlertHeader;
	public bool m_Displaying;

	private List<string[]> m_AlertQue = new List<string[]>();

	public void AddToAlertQue (string[] _alert)
	{
		m_AlertQue.Add (_alert);
		StartAlertQue ();
	}

	private void StartAlertQue()
	{
		// m_Displaying stops a second coroutine from starting while one alert is showing.
		if (m_AlertQue.Count > 0 && !m_Displaying)
		{
			StartCoroutine (DisplayNextAlert ());
		}
	}

	private IEnumerator DisplayNextAlert()
	{
		m_Displaying = true;
		
		m_AlertHeader.SetActive(true);
		m_AlertText.text = m_AlertQue[0][0].ToUpperInvariant();
        m_AlertExtra.text = m_AlertQue[0][1];

		// 0.15 seconds per title character, clamped to 2.5–4 seconds. For example, a 20-character
		// title gives 3 seconds and a 5-character one gives 2.5 seconds.
		float _time = m_AlertQue[0][0].Length * 0.15f;
		
		_time = Mathf.Clamp(_time, 2.5f, 4f);
		
		yield return new WaitForSeconds(_time);
		
		m_AlertHeader.SetActive (false);
		m_AlertText.text = string.Empty;
		
		m_Displaying = false;
		
		m_AlertQue.Remove(m_AlertQue[0]);
		
		StartAlertQue();
	}
}

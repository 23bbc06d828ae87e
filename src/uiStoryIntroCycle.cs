/*
 * Splits the game definition's intro into pages at blank lines and shows them one at a time.
 * ShowStory resets the pages. Only a local caller keeps the callbacks, and only with a part
 * callback does ShowPage wait for a click, which reports the page index through PageRead. Pages
 * turn only when FadeNextPage is called; after the last one the panel hides and the completion
 * callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The story intro of a new game, one paragraph a page; the starter's click turns the page on every client.
public class uiStoryIntroCycle : MonoBehaviour
{
	public Text m_Title;
	public Text m_Body;

	private string[] m_Pages;
	private int m_PageIndex;
	private Action m_OnCompleted;
	private Action<ContinueFSM, int> m_OnPartCompleted;

	public void ShowStory(Action _onCompleted, Action<ContinueFSM, int> _onPartCompleted, bool _isLocal)
	{
		GameDefinition def = GameLogic.Instance.GetGameDef();
		m_Title.text = def.GetIntroTitle();
		m_Pages = def.GetIntroBody().Split(new string[] { "\r\n\r\n", "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
		m_PageIndex = 0;
		m_OnCompleted = _isLocal ? _onCompleted : null;
		m_OnPartCompleted = _isLocal ? _onPartCompleted : null;
		gameObject.SetActive(true);
		ShowPage();
	}

	private void ShowPage()
	{
		// An intro with no paragraphs shows an empty page.
		m_Body.text = m_PageIndex < m_Pages.Length ? m_Pages[m_PageIndex] : string.Empty;
		if (m_OnPartCompleted != null)
		{
			FTKClickAnywhere.Instance.Activate(FTKInput.InputMode.SystemUI, new ContinueFSM(PageRead, ContinueFSM.WaitClients.Self), null);
		}
	}

	private void PageRead()
	{
		m_OnPartCompleted(null, m_PageIndex);
	}

	public void FadeNextPage()
	{
		m_PageIndex++;
		if (m_PageIndex < m_Pages.Length)
		{
			ShowPage();
			return;
		}
		gameObject.SetActive(false);
		if (m_OnCompleted != null)
		{
			m_OnCompleted();
		}
	}
}

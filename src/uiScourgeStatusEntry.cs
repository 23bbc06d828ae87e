/*
 * UI row for one scourge, showing its portrait, name and tooltip effect text. On highlight the row
 * shrinks from m_HighlightScale back to normal size while the portrait, name and backer fade from
 * the scourge tint to m_BaseColor. Clicking the portrait sends the camera to the linked haunt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class uiScourgeStatusEntry : MonoBehaviour
{
	public Image m_ScourgePortrait;
	public Text m_ScourgeName;
	public Image m_Backer;
    public Color m_BaseColor;
    public float m_HighlightTime;
    public uiToolTipGeneral m_ToolTip;
    public float m_HighlightScale = 1.2f;

    private bool m_Highlighting = false;
    private MiniHexHaunt m_Haunt;

    public void SetScourgeEntry(Sprite _portrait, string _name, string _effect, MiniHexHaunt _haunt)
	{
		m_ScourgePortrait.sprite = _portrait;
        m_Haunt = _haunt;
        m_ScourgeName.text = _name;
        m_ScourgeName.color = m_BaseColor;

        m_ToolTip.m_Info = _effect;
	}

    public void HighlightEntry()
    {
        if (!m_Highlighting)
            StartCoroutine(HighlightEntrySequence());
    }

    /// <summary>
    /// Progress is time / m_HighlightTime, and Lerp clamps it. With a scale of 1.2 and a time of
    /// 0.5, the row is at 1.1 after 0.25 seconds and exactly 1 on the frame that passes 0.5. A
    /// calls made while the pulse runs are ignored, because m_Highlighting stays true until the
    /// end.
    /// </summary>
    private IEnumerator HighlightEntrySequence()
    {
        m_Highlighting = true;
        var time = 0f;
        while(time < m_HighlightTime)
        {
            time += Time.deltaTime;
            transform.localScale = Vector3.Lerp(Vector3.one * m_HighlightScale, Vector3.one, time / m_HighlightTime);
            var colorLerp = Color.Lerp(VisualParams.Instance.m_ColorTints.m_ScourgeColor, m_BaseColor, time / m_HighlightTime);
            m_ScourgePortrait.color = colorLerp;
            m_ScourgeName.color = colorLerp;
            m_Backer.color = colorLerp;
            yield return null;
        }
        m_ScourgeName.transform.localScale = Vector3.one;
        m_ScourgeName.color = m_BaseColor;
        m_Backer.color = m_BaseColor;
        m_Highlighting = false;
    }

    public void ClickPortrait()
    {
        // The bool test skips the camera move when no haunt was passed to SetScourgeEntry.
        if(m_Haunt)
        {
            m_Haunt.m_FollowHelper.SetCameraTarget(true);
        }
    }
}

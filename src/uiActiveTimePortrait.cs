/*
 * Portrait widget that switches between a HUD look and an in-encounter look; SetBG picks which
 * selection frame m_SFrame refers to, so it must run before SetCurrent, which only toggles that
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiActiveTimePortrait : MonoBehaviour
{
	public GameObject m_BG;
	public RawImage m_RawImage;
	public GameObject m_HudBG;
    public RawImage m_HudRawImage;
    public Image m_Frame;
    public Image m_SelectFrame;
    public Image m_HudSelectFrame;
    public RectTransform m_ProficiencyRoot;

	[System.NonSerialized]
	public CharacterDummy m_Dummy;

    /// <summary>
    /// Selection frame chosen by SetBG: the HUD frame in HUD mode, otherwise the regular one.
    /// </summary>
    Image m_SFrame;
	public void SetBG(bool isHud, FTKPlayerID _pid)
	{
		if(isHud) {
			m_HudBG.gameObject.SetActive(true);
			if(m_BG) m_BG.gameObject.SetActive(false);
			// The HUD image reuses the texture already on the regular raw image.
			m_HudRawImage.texture = m_RawImage.texture;

            if( m_HudSelectFrame ) m_HudSelectFrame.gameObject.SetActive(true);
            m_SelectFrame.gameObject.SetActive(false);
            m_SFrame = m_HudSelectFrame;
			m_Dummy = null;
		}
		else {
			m_BG.gameObject.SetActive(true);
			m_HudBG.gameObject.SetActive(false);

            m_HudSelectFrame.gameObject.SetActive(false);
            m_SelectFrame.gameObject.SetActive(true);
            m_SFrame = m_SelectFrame;

            // Only the non-HUD look is tied to an encounter dummy, looked up by player id.
            m_Dummy = EncounterSession.Instance.m_Dummies[_pid];
		}
		SetStunned(false);
        // Every SetBG call leaves the portrait unselected and not stunned until SetCurrent or
        // SetStunned change it.
        if(m_SFrame) m_SFrame.gameObject.SetActive(false);
	}

	public void SetStunned(bool _b)
	{
		if(m_ProficiencyRoot) m_ProficiencyRoot.gameObject.SetActive(_b);
	}

	public void SetCurrent(bool _cur)
	{
        m_SFrame.gameObject.SetActive(_cur);
	}
}

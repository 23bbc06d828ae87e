using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The loot screen after a fight: its titles, its reward panels and the leprechaun's theft.
public class uiRewardWindowHUD : MonoBehaviour
{
	public Text m_LootScreenTitle;
	public Text m_LootScreenSubTitle;
	public List<GameObject> m_Panels;
	public RawImage m_Leprechaun;

	public void AllPanelsOff()
	{
		foreach (GameObject panel in m_Panels)
		{
			panel.SetActive(false);
		}
		m_Leprechaun.gameObject.SetActive(false);
	}

	public void ShowLeprechaun()
	{
		AllPanelsOff();
		m_Leprechaun.texture = FTKUI.Instance.m_LeprechaunSteal;
		m_Leprechaun.gameObject.SetActive(true);
	}
}

/*
 * Keeps the display settings in PlayerPrefs under "AutoDetect", "QualityLevel", "CustomRes" and
 * "CustomPost". LoadSetting reads all four into the fields and toggles, and each toggle handler
 * writes its change at once. UpdateResolution stores m_SettingIndex only when asked to save.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Display options: the quality level, found by the auto-detect in GameStart or chosen, and the custom settings.
public class uiOptionsDisplay : FTKInputFocus
{
	public Toggle m_CustomRes;
	public Toggle m_CustomPost;

	[NonSerialized]
	public bool m_RunAutoDetect;
	[NonSerialized]
	public bool m_AlreadyTryStandardRes;
	[NonSerialized]
	public int m_SettingIndex;

	public void LoadSetting()
	{
		m_IsOptionSubMenu = true;
		m_Cancel = Close;
		m_RunAutoDetect = PlayerPrefs.GetInt("AutoDetect", 1) == 1;
		// With no stored level, the index defaults to the last entry of QualitySettings.names; for
		// example, six levels give 5.
		m_SettingIndex = PlayerPrefs.GetInt("QualityLevel", QualitySettings.names.Length - 1);
		m_CustomRes.isOn = PlayerPrefs.GetInt("CustomRes", 0) == 1;
		m_CustomPost.isOn = PlayerPrefs.GetInt("CustomPost", 0) == 1;
	}

	public void TurnOffAutoDetect()
	{
		m_RunAutoDetect = false;
		PlayerPrefs.SetInt("AutoDetect", 0);
		// Turning off auto-detect also saves the current quality index, so it is kept from then
		// on.
		UpdateResolution(true);
	}

	public void ToggleCustomRes(bool _on)
	{
		PlayerPrefs.SetInt("CustomRes", _on ? 1 : 0);
	}

	public void ToggleCustomPost(bool _on)
	{
		PlayerPrefs.SetInt("CustomPost", _on ? 1 : 0);
	}

	public void UpdateResolution(bool _save)
	{
		if (_save)
		{
			PlayerPrefs.SetInt("QualityLevel", m_SettingIndex);
		}
	}

	public override void OnSetFocus()
	{
		base.OnSetFocus();
		gameObject.SetActive(true);
	}

	public override void OnClose()
	{
		gameObject.SetActive(false);
		base.OnClose();
	}
}

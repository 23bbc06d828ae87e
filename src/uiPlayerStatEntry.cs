using UnityEngine.UI;

// A row of the character sheet: a value, and a tooltip that explains it.
public class uiPlayerStatEntry : uiToolTipGeneral
{
	public Text m_Value;

	public void SetTextValue(string _value)
	{
		m_Value.text = _value;
	}

	public void SetToolTipInfo(string _info, string _moreInfo, bool _followHoriz)
	{
		m_Info = _info;
		m_MoreInfo = _moreInfo;
		m_FollowHoriz = _followHoriz;
	}
}

using System;
using UnityEngine.UI;

// One choice of uiChooseRewardMenu: a click calls the menu's handler named in its info with this
// button, and selecting it lets the menu preview the choice.
public class uiChooseRewardButton : uiFTKButton
{
	public Text m_Text;

	[NonSerialized]
	public uiChooseRewardMenu.RewardButtonInfo m_Info;

	public void InitializeButton(uiChooseRewardMenu.RewardButtonInfo _info, uiChooseRewardMenu _owner)
	{
		m_Info = _info;
		m_Text.text = _info.m_Display;
		if (_info.m_ClickSound != null)
		{
			m_ClickSound = _info.m_ClickSound;
		}
		m_OnSelect = () => _owner.OnRewardButtonSelect(this);
		m_OnDeselect = () => _owner.OnRewardButtonDeselect(this);
		AssignButtonClickAction(() => _owner.SendMessage(_info.m_Func, this));
	}
}

using GridEditor;

[System.Serializable]
public class MultiChoose
{
	public ChooseType m_Choose;
	public float m_Value;
	public FTK_itembase.ID m_Item = FTK_itembase.ID.None;

	public MultiChoose()
	{
	}

	public MultiChoose(ChooseType _choose, float _value, FTK_itembase.ID _item)
	{
		m_Choose = _choose;
		m_Value = _value;
		m_Item = _item;
	}

	public string GetDisplay()
	{
		if (m_Item != FTK_itembase.ID.None)
		{
			return FTKHub.Instance.GetItemDisplayName(m_Item);
		}
		return string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_Choose" + m_Choose), m_Value);
	}

	public void OnChoose(CharacterOverworld _cow)
	{
		// The menu's continuation is taken and cleared first, so closing the menu does not resume it
		// a second time with no choice.
		uiChooseRewardMenu menu = FTKUI.Instance.m_ChooseRewardMenu;
		ContinueFSM cfsm = menu.m_ContinueFSM;
		menu.m_ContinueFSM = null;
		cfsm.Continue(new object[] { m_Choose, m_Value, m_Item });
	}
}

using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// One attack of a weapon on its card: the regular attack (None) or a proficiency.
public class uiItemCardProficiency : MonoBehaviour
{
	public Text m_Name;
	public Text m_Description;
	public Image m_Icon;

	public void Show(FTK_weaponStats2 _weapon, FTK_proficiencyTable.ID _prof)
	{
		if (_prof == FTK_proficiencyTable.ID.None)
		{
			m_Name.text = _weapon.GetAttackDisplay();
			m_Description.text = _weapon._maxdmg.ToString();
			m_Icon.sprite = FTKUI.Instance.GetSlotIconSprite(_weapon._skilltest.ToString());
		}
		else
		{
			FTK_proficiencyTable entry = FTK_proficiencyTableDB.Get(_prof);
			m_Name.text = entry.GetLocalizedDisplayTitle();
			m_Description.text = entry.GetLocalizedDisplayName();
			m_Icon.sprite = entry.m_SlotIcon;
		}
	}
}

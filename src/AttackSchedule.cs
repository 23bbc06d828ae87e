using System.Collections.Generic;
using UnityEngine;
using GridEditor;

// A fixed rotation of attacks on an enemy weapon; each proficiency entry names one of the weapon's
// proficiencies in order.
public class AttackSchedule : MonoBehaviour
{
	public enum AttackType
	{
		Normal,
		Prof1,
		Prof2,
		Prof3,
	}

	public List<AttackType> m_Schedule = new List<AttackType>();
	public bool m_Shuffle;

	public void Initialize()
	{
		if (m_Shuffle)
		{
			FTKUtil.Shuffle(m_Schedule);
		}
	}

	public FTK_proficiencyTable.ID GetProficiency(AttackType _type)
	{
		return GetComponent<Weapon>().GetProficiencyIDs()[(int)_type - 1];
	}
}

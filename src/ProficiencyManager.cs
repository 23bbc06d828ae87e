using System.Collections.Generic;
using UnityEngine;
using GridEditor;

// One live ProficiencyBase per proficiency, made from the table's prefab the first time it is asked
// for; proficiencies without a prefab give null.
public class ProficiencyManager : MonoBehaviour
{
	private static ProficiencyManager gInstance;
	public static ProficiencyManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<ProficiencyManager>();
			}
			return gInstance;
		}
	}

	Dictionary<FTK_proficiencyTable.ID, ProficiencyBase> m_Proficiencies = new Dictionary<FTK_proficiencyTable.ID, ProficiencyBase>();

	public ProficiencyBase Get(FTK_proficiencyTable.ID _id)
	{
		ProficiencyBase prof;
		if (!m_Proficiencies.TryGetValue(_id, out prof))
		{
			ProficiencyBase prefab = FTK_proficiencyTableDB.Get(_id).m_ProficiencyPrefab;
			if (prefab)
			{
				prof = Instantiate(prefab, transform);
				prof.Init(_id);
			}
			m_Proficiencies[_id] = prof;
		}
		return prof;
	}
}

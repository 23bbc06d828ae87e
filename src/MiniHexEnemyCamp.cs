using GridEditor;
using UnityEngine;

// An enemy camp: the enemy with its camp beside it, or its ship when the camp is on the sea.
public class MiniHexEnemyCamp : MiniHexEnemy
{
	public GameObject m_CampAsset;
	public FTKDict_EnemyBoats m_EnemyBoats;
	public Vector3 m_AlternateOffset = new Vector3(0.3f, 0f, 0.3f);

	public bool IsBoat()
	{
		return m_HexLand.m_Type == HexLand.Type.Sea;
	}

	// The enemy steps aside so the camp can stand on the hex's centre.
	public void GenerateAsAlternateAsset()
	{
		m_AttachedObject.transform.localPosition = m_AlternateOffset;
	}

	public void GenerateEnemyCampAsset()
	{
		GameObject camp = IsBoat() ? m_EnemyBoats.m_Dict[m_EnemyCombat.m_Boat].gameObject : m_CampAsset;
		GameObject go = Object.Instantiate(camp, transform.position, Quaternion.identity);
		go.transform.SetParent(m_AttachedObject.transform, true);
	}
}

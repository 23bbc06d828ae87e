using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using GridEditor;

// Scripted combat for automated runs: while Auto is on, each side follows its instructions for
// taking damage, dying and the enemy's next actions.
public class CombatAutomation : MonoBehaviour
{
	public class DummyInstructions
	{
		public bool m_AllowTakeDamage = true;
		public bool m_AllowDie = true;
		public bool m_AllowSecondaryDie = true;
		public List<FTK_proficiencyTable.ID> m_Actions = new List<FTK_proficiencyTable.ID>();
		public int m_ActionIndex;

		// The actions repeat in order; with none listed the enemy makes plain attacks.
		public FTK_proficiencyTable.ID GetNextAction()
		{
			if (m_Actions.Count == 0)
			{
				return FTK_proficiencyTable.ID.None;
			}
			return m_Actions[m_ActionIndex++ % m_Actions.Count];
		}
	}

	public static bool Auto;

	private static CombatAutomation gInstance;
	public static CombatAutomation Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<CombatAutomation>();
			}
			return gInstance;
		}
	}

	public DummyInstructions m_PlayerInstructions = new DummyInstructions();
	public DummyInstructions m_EnemyInstructions = new DummyInstructions();

	public DummyInstructions GetInstructions(CharacterDummy _dummy)
	{
		return (_dummy is EnemyDummy) ? m_EnemyInstructions : m_PlayerInstructions;
	}

	public void ReceiveSyncDummyInstructions(string _player, string _enemy)
	{
		m_PlayerInstructions = JsonConvert.DeserializeObject<DummyInstructions>(_player);
		m_EnemyInstructions = JsonConvert.DeserializeObject<DummyInstructions>(_enemy);
	}
}

/*
 * A game state that holds encounter chances, a land type, a combat type and enemy and
 * mini-encounter IDs; activating and deactivating it does nothing.
 */
using GridEditor;

public class GameStateEncounter : GameStateBase
{
	public float m_GlobalEncounterChance;

	public float m_LocalChance;

	public HexLand.Type m_LandType;

	public GameFlow.CombatType m_CombatType;

	public FTK_enemyCombat.ID m_EnemyEncounter;

	public FTK_miniEncounter.ID m_MiniEncounter;

	public override void ActivateGameState(bool pResumeGame)
	{
	}

	public override void DeactivateGameState()
	{
	}

	/// <summary>
	/// True only when the hex's type equals m_LandType; a null hex throws.
	/// </summary>
	public bool HexLandMatch(HexLand pHexLand)
	{
		return pHexLand.m_Type == m_LandType;
	}
}

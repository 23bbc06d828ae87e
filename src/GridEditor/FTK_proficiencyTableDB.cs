namespace GridEditor
{
	public class FTK_proficiencyTableDB : GEDataArrayEnum<FTK_proficiencyTableDB, FTK_proficiencyTable, FTK_proficiencyTable.ID>
	{
		/// <summary>
		/// Picks uniformly among the rows flagged m_RandomChaosAttack and needs at least one such
		/// row.
		/// </summary>
		public FTK_proficiencyTable.ID GetRandomChaosAttack()
		{
			FTK_proficiencyTable[] attacks = System.Array.FindAll(m_Array, _p => _p.m_RandomChaosAttack);
			// Random.Range with int bounds excludes the maximum, so with 3 flagged rows the index
			// is 0, 1 or 2.
			return FTK_proficiencyTable.GetEnum(attacks[UnityEngine.Random.Range(0, attacks.Length)].m_ID);
		}
	}
}

namespace GridEditor
{
	public class FTK_pipeDB : GEDataArrayEnum<FTK_pipeDB, FTK_pipe, FTK_pipe.ID>
	{
		// The pipe after the character's own, or None at the last.
		public FTK_pipe.ID GetNextPipe(CharacterOverworld _cow)
		{
			FTK_pipe.ID next = _cow.m_CharacterStats.m_Pipe + 1;
			return IsContain(next) ? next : FTK_pipe.ID.None;
		}

		public FTK_pipe GetPipeEntryFromItem(FTK_itembase.ID _item)
		{
			return System.Array.Find(m_Array, _p => _p.m_PipeItem == _item);
		}
	}
}

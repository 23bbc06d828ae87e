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

		// The row of the current hero's next pipe when this item buys it; null for another item and
		// past the last pipe.
		public FTK_pipe GetPipeEntryFromItem(FTK_itembase.ID _item)
		{
			FTK_pipe.ID next = GetNextPipe(GameLogic.Instance.GetCurrentCOW());
			return next != FTK_pipe.ID.None && GetEntry(next).m_PipeItem == _item ? GetEntry(next) : null;
		}
	}
}

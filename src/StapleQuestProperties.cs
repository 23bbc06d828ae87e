// Which towns offer a staple quest of a reward type.
[System.Serializable]
public class StapleQuestProperties
{
	public enum AssignTo
	{
		All,
		Capitals,
		NonCapitals,
	}

	public AssignTo m_AssignTo = AssignTo.All;
}

namespace FTK
{
	// Keys of the Google2u.TextMenu rows that code names directly.
	public static class TextMenu
	{
		public const string STR_hidden = "STR_hidden";
		public const string STR_NoMoreQuests = "STR_NoMoreQuests";
		public const string STR_NoQuestCurrently = "STR_NoQuestCurrently";
		public const string STR_PartyHasQuest = "STR_PartyHasQuest";
		public const string STR_Reward = "STR_Reward";
	}
}

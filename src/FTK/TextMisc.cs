/*
 * Each constant's value is its own name, so code can use a checked identifier instead of a string
 * literal. Changing a value changes the key it stands for.
 */
namespace FTK
{
	// Keys of the Google2u.TextMisc rows that code names directly.
	public static class TextMisc
	{
		public const string STR_DeadAdventurer = "STR_DeadAdventurer";
		public const string STR_DeadAdventurerLoot = "STR_DeadAdventurerLoot";
		public const string STR_DeliverToThe = "STR_DeliverToThe";
		public const string STR_lootQuest = "STR_lootQuest";
		public const string STR_lootQuestDelivery = "STR_lootQuestDelivery";
		public const string STR_lootQuestSuccess = "STR_lootQuestSuccess";
		public const string STR_QuestObjectives = "STR_QuestObjectives";
		public const string STR_StoneHeroTribute = "STR_StoneHeroTribute";
		public const string STR_TreasureChest = "STR_TreasureChest";
		public const string STR_TreasureChestMsg = "STR_TreasureChestMsg";
		public const string STR_YouHaveGained = "STR_YouHaveGained";
	}
}

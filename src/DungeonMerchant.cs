// The merchant met in a dungeon room; players may sell to it.
public class DungeonMerchant : DungeonEncounterBase
{
	public enum DungeonMerchantType
	{
		Goblin,
	}

	public override bool CanPlayerSellItems()
	{
		return true;
	}
}

using UnityEngine;

public class DungeonMerchant : DungeonEncounterBase
{
}

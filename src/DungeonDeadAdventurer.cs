using UnityEngine;

public class DungeonDeadAdventurer : DungeonEncounterBase
{
}

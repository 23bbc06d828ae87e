using UnityEngine;

public class DungeonEncounterBase : MonoBehaviour
{
}

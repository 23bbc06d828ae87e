using UnityEngine;

public class DungeonEncounterReceiver : MonoBehaviour
{
}

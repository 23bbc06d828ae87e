using UnityEngine;

/// <summary>
/// A boat's health bar on the map; uiQuestMarkerManager parents it under the markers.
/// </summary>
public class uiBoatHealthOW : MonoBehaviour
{
}

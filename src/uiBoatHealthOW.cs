using UnityEngine;

// A boat's health bar on the map; uiQuestMarkerManager parents it under the markers.
public class uiBoatHealthOW : MonoBehaviour
{
}

using UnityEngine;

public class PoiEffectToggler : MonoBehaviour
{
}

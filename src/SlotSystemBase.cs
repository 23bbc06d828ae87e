using UnityEngine;

public class SlotSystemBase : MonoBehaviour
{
}

using UnityEngine;

public class HideInOverworld : MonoBehaviour
{
}

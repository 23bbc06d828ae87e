using UnityEngine;

public class AttachedObject : MonoBehaviour
{
}

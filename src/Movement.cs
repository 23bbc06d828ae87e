using UnityEngine;

public class Movement : MonoBehaviour
{
}

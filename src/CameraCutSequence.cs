using UnityEngine;

public class CameraCutSequence : MonoBehaviour
{
}

using UnityEngine;

public class CameraCutManager : MonoBehaviour
{
}

using UnityEngine;

public class CameraShakeManager : MonoBehaviour
{
}

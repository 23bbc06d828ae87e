using UnityEngine;

public class DioramaManager : MonoBehaviour
{
}

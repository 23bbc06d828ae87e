using UnityEngine;

public class SceneDiorama : MonoBehaviour
{
}

using UnityEngine;

public class HitEffectManager : MonoBehaviour
{
}

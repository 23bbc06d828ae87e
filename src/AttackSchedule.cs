using UnityEngine;

public class AttackSchedule : MonoBehaviour
{
}

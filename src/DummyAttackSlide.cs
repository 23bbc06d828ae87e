using UnityEngine;

public class DummyAttackSlide : MonoBehaviour
{
}

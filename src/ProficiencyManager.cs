using UnityEngine;

public class ProficiencyManager : MonoBehaviour
{
}

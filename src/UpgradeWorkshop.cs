using UnityEngine;

public class UpgradeWorkshop : MonoBehaviour
{
}

using UnityEngine;

// A town's upgrade workshop.
public class UpgradeWorkshop : MonoBehaviour
{
}

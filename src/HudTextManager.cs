using UnityEngine;

public class HudTextManager : MonoBehaviour
{
}

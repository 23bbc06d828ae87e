using UnityEngine;

public class uiPlayerStatEntry : MonoBehaviour
{
    public static uiPlayerStatEntry Instance;
}

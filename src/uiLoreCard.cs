using UnityEngine;

public class uiLoreCard : MonoBehaviour
{
    public static uiLoreCard Instance;
}

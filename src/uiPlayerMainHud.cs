using UnityEngine;

public class uiPlayerMainHud : MonoBehaviour
{
    public static uiPlayerMainHud Instance;
}

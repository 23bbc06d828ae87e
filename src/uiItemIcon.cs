using UnityEngine;

public class uiItemIcon : MonoBehaviour
{
    public static uiItemIcon Instance;
}

using UnityEngine;

public class uiInventoryListContainer : MonoBehaviour
{
    public static uiInventoryListContainer Instance;
}

using UnityEngine;

public class uiInventory1ItemContainer : MonoBehaviour
{
    public static uiInventory1ItemContainer Instance;
}

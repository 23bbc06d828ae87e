using UnityEngine;

public class uiInventoryMultiListContainerMini : MonoBehaviour
{
    public static uiInventoryMultiListContainerMini Instance;
}

using UnityEngine;

public class uiEquipedItem : MonoBehaviour
{
    public static uiEquipedItem Instance;
}

using UnityEngine;

public class uiPlayerInventory : MonoBehaviour
{
    public enum BackpackCatagory { Quick, All, Armors, Weapons, Herbs, Magics, Others }
    public static uiPlayerInventory Instance;
}

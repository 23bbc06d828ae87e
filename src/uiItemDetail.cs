using UnityEngine;

public class uiItemDetail : MonoBehaviour
{
    public enum Mode { Shop, Inventory, LoreStore, ItemDisplay, LootDrop }
}

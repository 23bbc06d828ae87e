using UnityEngine;

public class uiBackpackCategoryButton : MonoBehaviour
{
    public static uiBackpackCategoryButton Instance;
}

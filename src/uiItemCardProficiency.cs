using UnityEngine;

public class uiItemCardProficiency : MonoBehaviour
{
    public static uiItemCardProficiency Instance;
}

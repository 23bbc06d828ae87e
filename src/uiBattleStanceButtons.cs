using UnityEngine;

public class uiBattleStanceButtons : MonoBehaviour
{
    public static uiBattleStanceButtons Instance;
}

using UnityEngine;

public class uiChooseRewardButton : MonoBehaviour
{
    public static uiChooseRewardButton Instance;
}

using UnityEngine;

public class uiItemMenu : MonoBehaviour
{
    public static uiItemMenu Instance;
}

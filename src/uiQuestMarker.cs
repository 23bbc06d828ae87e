using UnityEngine;

public class uiQuestMarker : MonoBehaviour
{
    public static uiQuestMarker Instance;
}

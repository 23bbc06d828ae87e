using UnityEngine;

public class uiQuestDetail : MonoBehaviour
{
    public static uiQuestDetail Instance;
}

using UnityEngine;

public class QuestListItem : MonoBehaviour
{
    public static QuestListItem Instance;
}

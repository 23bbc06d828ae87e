using UnityEngine;

public class CharacterDummyStatusIcons : MonoBehaviour
{
}

using UnityEngine;

public class CharacterTriggerSetter : MonoBehaviour
{
}

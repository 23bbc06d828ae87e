using UnityEngine;

public class VoteButton : MonoBehaviour
{
}

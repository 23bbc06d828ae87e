using UnityEngine;

// The gold panel of the game canvas.
public class uiGoldMenu : MonoBehaviour
{
}

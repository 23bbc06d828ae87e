using UnityEngine;

// Diorama test mode: while on, broken weapons are taken out of the scene instead of being hidden.
public class DioramaTesting : MonoBehaviour
{
	public static bool gIsOn;
}

using UnityEngine;

// Marks the body of an arrow stuck in a ragdoll; it stays kinematic when the ragdoll falls.
public class FTKArrow : MonoBehaviour
{
}

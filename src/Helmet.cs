using UnityEngine;

// Marks the helmet object of a helmet prefab.
public class Helmet : MonoBehaviour
{
}

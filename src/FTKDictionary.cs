using UnityEngine;

// Base of the prefab dictionaries, objects that map a kind to its prefab.
public class FTKDictionary : MonoBehaviour
{
}

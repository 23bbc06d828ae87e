/*
 * Sets up hex connections on the shared FTKHex instance when this component awakes.
 */
using UnityEngine.Profiling;
using UnityEngine;

public class HexGenMark : MonoBehaviour
{
    void Awake()
    {
        FTKHex.Instance.InitializeHexConnections();
    }
}

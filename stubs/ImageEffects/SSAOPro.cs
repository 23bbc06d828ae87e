// Stand-in for the SSAO Pro camera component; it draws nothing.
using UnityEngine;

public class SSAOPro : MonoBehaviour { }

// Stand-in for the Advanced Foliage Shader asset's setup component: nothing is drawn here.
using UnityEngine;

public class SetupAdvancedFoliageShader : MonoBehaviour
{
}

// Stand-in for the Standard Assets' ImageEffectBase; nothing is drawn.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_Material;

	protected Material material => m_Material ??= new Material(shader);
}

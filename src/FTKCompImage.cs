using UnityEngine;

// Camera effect that lays the grey-scale camera's picture over the overworld.
public class FTKCompImage : ImageEffectBase
{
	public float m_Amount = 1f;

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		material.SetFloat("_Amount", m_Amount);
		Graphics.Blit(src, dest, material);
	}
}

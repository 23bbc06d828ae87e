using UnityEngine;

// Camera effect that blends the overlay camera's picture into the last overworld picture.
public class FTKBlendImage : ImageEffectBase
{
	public float m_Blend;

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		material.SetFloat("_Blend", m_Blend);
		Graphics.Blit(src, dest, material);
	}
}

using UnityEngine;

// Camera effect that darkens the picture; m_Brightness 0 is black.
public class FadeToBlack : ImageEffectBase
{
	public float m_Brightness = 1f;

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		material.SetFloat("_Brightness", m_Brightness);
		Graphics.Blit(src, dest, material);
	}
}

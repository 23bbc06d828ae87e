/*
 * Image effect that blits each rendered frame through the base material with the chosen color and
 * alpha, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FadeToColor : ImageEffectBase
{
	public Color	m_Color;
	public float	m_Alpha = 1.0f;
	
	void OnRenderImage ( RenderTexture src, RenderTexture dest )
	{
		material.SetFloat("_Alpha", m_Alpha);
		material.SetColor("_Color", m_Color);
		Graphics.Blit(src,dest, material);
	}
}

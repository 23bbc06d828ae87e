// Stand-in for Colorful FX's BaseEffect and its Grayscale effect; nothing is drawn.
using UnityEngine;

namespace Colorful
{
	public abstract class BaseEffect : MonoBehaviour
	{
		Material m_Material;

		public Material Material => m_Material ??= new Material(Shader.Find(GetShaderName()));

		protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination) { }

		protected abstract string GetShaderName();
	}

	public class Grayscale : BaseEffect
	{
		public float Amount = 1f;

		protected override string GetShaderName() { return "Hidden/Colorful/Grayscale"; }
	}
}

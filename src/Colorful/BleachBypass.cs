using UnityEngine;

namespace Colorful
{
	/// <summary>
	/// This effect emulates a photochemical process which has been used since the
	/// earlier days of photography to increase the contrast and color saturation
	/// of images: bleach bypass.
	/// </summary>
	[AddComponentMenu("Colorful FX/Color Correction/Bleach Bypass")]
	[ExecuteInEditMode]
	[HelpURL("http://www.colorful-docs.example/colorful/doc/color-correction/bleach-bypass.html")]
	public class BleachBypass : BaseEffect
	{
		/// <summary>
		/// Blending factor.
		/// </summary>
		[Range(0.0f, 1f), Tooltip("Blending factor.")]
		public float Amount = 1f;

		/// <summary>
		/// This function is called after all rendering has completed for a camera.
		/// </summary>
		/// <param name="source">Source render texture.</param>
		/// <param name="destination">Target render texture.</param>
		protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			// With nothing to blend, a plain copy skips the shader while still filling
			// destination.
			if (Amount <= 0f)
			{
				Graphics.Blit(source, destination);
				return;
			}

			// Range limits only the inspector, so a value above 1 set from script reaches the
			// shader as it is.
			Material.SetFloat("_Amount", Amount);
			Graphics.Blit(source, destination, Material);
		}

		/// <summary>
		/// Returns the filename of the shader this effect uses.
		/// </summary>
		/// <returns>The shader filename.</returns>
		protected override string GetShaderName()
		{
			// Must match the name declared inside the shader, or the shader cannot be found.
			return "Hidden/Colorful/Bleach Bypass";
		}
	}
}

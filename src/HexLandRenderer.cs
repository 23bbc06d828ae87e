/*
 * Shows or hides one hex's overlay mesh and can pulse its alpha. Initialize stores the property
 * block and colour and leaves the overlay hidden. Show with flashing starts one looping coroutine,
 * and Hide stops it.
 */
using System.Collections;
using UnityEngine;

public class HexLandRenderer : MonoBehaviour
{
    public MeshRenderer m_MeshRenderer;

    private bool m_IsFlashing;
    private MaterialPropertyBlock m_MaterialPropertyBlock;
    private Color m_Color;

    private Coroutine m_FlashCoroutine;

    public void Show(bool _flash)
    {
        this.gameObject.SetActive(true);

        if (_flash)
        {
            this.Flash();
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        // StopCoroutine runs only while flashing, because m_FlashCoroutine is null otherwise.
        if (this.m_IsFlashing)
        {
            StopCoroutine(m_FlashCoroutine);
        }
         this.m_IsFlashing = false;
        this.m_FlashCoroutine = null;
    }

    public void Initialize(Material _mat, MaterialPropertyBlock _propertyBlock, Color _color)
    {
        this.m_MaterialPropertyBlock = _propertyBlock;
        this.m_Color = _color;
        this.m_MeshRenderer.SetPropertyBlock(_propertyBlock);
        this.m_MeshRenderer.sharedMaterial = _mat;
        this.m_MeshRenderer.sharedMaterial.renderQueue = _mat.renderQueue;

        this.Hide();
    }

    private void Flash()
    {
        // Guards against starting a second coroutine over the running one.
        if (this.m_IsFlashing)
        {
            return;
        }

        this.m_IsFlashing = true;
        this.m_FlashCoroutine = StartCoroutine(FlashCoroutine());
    }

    private IEnumerator FlashCoroutine()
    {
        float startTime = Time.time;
        while (true)
        {
            Color c = this.m_Color;
            // The elapsed time is measured in flash periods and only the fraction is kept, so with
            // a duration of 2 and 5 seconds elapsed, t is 2.5, which becomes 0.5 on the curve.
            float t = (Time.time - startTime) / FTKHex.Instance.m_FlashingDuration;
            t -= Mathf.Floor(t); // get the fraction part
            c.a = FTKHex.Instance.m_FlashingCurve.Evaluate(t);
            this.m_MaterialPropertyBlock.SetColor("_TintColor", c);
            this.m_MeshRenderer.SetPropertyBlock(this.m_MaterialPropertyBlock);
            yield return null;
        }
    }
}

/*
 * Detaches a limb from a skinned character. Awake hides the loose rigidbody pieces, and FallOff
 * hides the limb's material slot, then shows those pieces and throws them apart along the strike
 * direction with a random spin.
 */
using UnityEngine;

public class FallOffLimb : MonoBehaviour 
{
    public SkinnedMeshRenderer m_Renderer;
    public int m_FallOffMaterialIndex;
	
    public Material m_InvisibleMaterial;
    public Transform m_HideWhenFallOff;

    public Rigidbody[] m_Rigidbodies;
    
	// Use this for initialization
	public void Awake() 
    {
        foreach (Rigidbody r in m_Rigidbodies)
        {
            r.gameObject.SetActive(false);
        }

        if (m_Renderer == null)
        {
            m_Renderer = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        if (m_Renderer == null)
        {
            Debug.LogError("FallOffLimb - no SkinnedMeshRenderer");
        }
	}

    public void FallOff(Vector3 _struckDir)
    {
        // Renderer.materials returns a copy, so the slot is replaced in that array and the array
        // is assigned back.
        Material[] mats = m_Renderer.materials;
        mats[m_FallOffMaterialIndex] = m_InvisibleMaterial;
        m_Renderer.materials = mats;
        
        Vector3 midPoint = Vector3.zero;

        foreach (Rigidbody r in m_Rigidbodies)
        {
            r.transform.SetParent(transform);
            r.gameObject.SetActive(true);
            midPoint += r.transform.position;
        }

        midPoint /= m_Rigidbodies.Length;

        foreach (Rigidbody r in m_Rigidbodies)
        {
            // Each piece moves away from the pieces' midpoint, bent toward _struckDir. For
            // example, a piece one unit along x with _struckDir (0,0,1) gets (0.707,0,0.707).
            // _struckDir is not normalized first, so its length weights the blend.
            Vector3 pushAway = r.transform.position - midPoint;
            pushAway.Normalize();

            pushAway += _struckDir;
            pushAway.Normalize();


            r.AddForce(pushAway * VisualParams.Instance.m_FallOffForce, ForceMode.VelocityChange);

            Vector3 dir;
            // Integer Random.Range excludes its max, so each torque axis falls between -200 and
            // 199.
            dir.x = Random.Range(-200, 200);
            dir.y = Random.Range(-200, 200);
            dir.z = Random.Range(-200, 200);

            r.AddTorque(dir, ForceMode.Impulse);
        }

        if (m_HideWhenFallOff)
        {
            m_HideWhenFallOff.gameObject.SetActive(false);
        }
    }
}

using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class Detachable : MonoBehaviour
{

    public float m_DetachVelScale;      /// <summary>The velocity scaling factor for destruction.</summary>


    Vector3 m_Vel, m_PrevPos;           /// <summary>The velocity and the previous position.</summary>

    Rigidbody m_Rigidbody;              /// <summary>The rigidbody.</summary>


    /// <summary>Starts this object.</summary>
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>Updates this object.</summary>
    void Update()
    {
        // Motion is tracked by hand while the part is kinematic; m_PrevPos starts at zero, so the
        // first frame's velocity is inflated.
        m_Vel = (transform.position - m_PrevPos) / Time.deltaTime;
        m_PrevPos = transform.position;
    }

    /// <summary>Query if this object is detach.</summary>
    /// <returns>true if it succeeds or throws an exception, false if not.</returns>
    public bool IsDetach()
    {
        return !m_Rigidbody.isKinematic;
    }

    /// <summary>Detachs.</summary>
    /// <param name="_isBackPack">true if this is a backpack, false if not.</param>
    public void Detach(bool _isBackPack)
    {
        transform.SetParent(null);
        if (!_isBackPack)
        {
            // Non-backpack parts are registered for diorama cleanup once they are loose; backpacks
            // are not registered here.
            EncounterSession.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(gameObject);
        }

        m_Rigidbody.isKinematic = false;
        // The part flies off with its last tracked velocity scaled by m_DetachVelScale, which
        // defaults to 0 and so drops it dead unless set.
        m_Rigidbody.velocity = m_Vel * m_DetachVelScale;
    }
}

using UnityEngine;

public class Shield : MonoBehaviour
{

    public Rigidbody m_Rigidbody;                               /// <summary>The rigidbody.</summary>

    Vector3 m_Vel, m_PrevPos;                                   /// <summary>The velocity.</summary>

    public string m_ShieldHolderName = "SHIELD_HOLDER";         /// <summary>The shield holder.</summary>


    #region AudioKinetic
    /// <summary>
    /// This value is used to determine what Shield the Player is holding at any given time. The
    /// appropriate Shield Material Type will be chosen dynamically based on this value.
    /// </summary>
    [SerializeField]
    public AkShieldID m_ShieldID = new AkShieldID();

    /// <summary> Public Interface for the caller to detach this shield from their hand
    /// This is when we will enable gravity and have physics kick in.</summary>
    #endregion

    public float m_DetachVelScale = 1f;         /// <summary>The velocity scaling factor for shield breaking.</summary>


    void Start()
    {
    }

    void Update()
    {
        // Velocity is measured from the transform's own motion each frame, because the shield
        // moves kinematically with its holder and the rigidbody reports no useful velocity.
        m_Vel = (transform.position - m_PrevPos) / Time.deltaTime;
        m_PrevPos = transform.position;
    }

    public void Detach()
    {
        transform.SetParent(null);
        m_Rigidbody.isKinematic = false;
        // Order matters: the body must be non-kinematic before velocity is set, so the throw
        // carries the last measured hand motion scaled by m_DetachVelScale.
        m_Rigidbody.velocity = m_Vel * m_DetachVelScale;
    }
}

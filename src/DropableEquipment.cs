using UnityEngine;

[System.Serializable]
public class DropableEquipment                              /// <summary>A "dropable" equipment structure, eg Weapons, Shield.</summary>
{

    public enum Type                                        /// <summary>The equipment type enumeration.</summary>
    {
        Weapon,
        Shield,
        Backpack
    }

    public Type m_Type                                      /// <summary>Gets the type.</summary>
    {
        get;
        private set;
    }

    public Rigidbody m_Rigidbody                            /// <summary>Gets the rigidbody.</summary>
    {
        get;
        private set;
    }

    public float m_DetachVelScale;                          /// <summary>The velocity scaling factor for destruction.</summary>

    Vector3 m_Vel;                                          /// <summary>The velocity.</summary>

    Vector3 m_PrevPos;                                      /// <summary>The previous position.</summary>

    Quaternion m_InitialRotation;                           /// <summary>The initial rotation.</summary>

    Vector3 m_InitialPosition;                              /// <summary>The initial position.</summary>

    Transform m_Parent;                                     /// <summary>The parent.</summary>

    public Vector3 m_Force;                                 /// <summary>The force.</summary>

    public Vector3 m_Torque;                                /// <summary>The torque.</summary>

    public float m_Randomness;                              /// <summary>The randomness.</summary>

    public bool m_IsBreakOn;                                /// <summary>true if this object is break on.</summary>

    /// <summary>
    /// Initialises equipment
    /// </summary>
    /// <param name="pRigidBody">The rigid body.</param>
    /// <param name="pType">   Type of the p.</param>
    public void Initialize(Rigidbody pRigidBody, Type pType)
    {
        m_Type = pType;
        m_Rigidbody = pRigidBody;
        // Parent and local pose are captured so Reattach can restore the exact held placement.
        m_Parent = pRigidBody.gameObject.transform.parent;
        m_InitialPosition = pRigidBody.transform.localPosition;
        m_InitialRotation = pRigidBody.transform.localRotation;
        m_PrevPos = m_Rigidbody.transform.position;
        m_Vel = Vector3.zero;
        m_IsBreakOn = false;
    }

    /// <summary>
    /// Updates this object
    /// </summary>
    public void Update()
    {
        if (m_Type == Type.Weapon)
        {
            // Only weapons track velocity; Break passes m_Vel on, so other types keep the zero set
            // in Initialize.
            m_Vel = (m_Rigidbody.transform.position - m_PrevPos) / Time.deltaTime;
            m_PrevPos = m_Rigidbody.transform.position;
        }
    }

    /// <summary>Turns break on.</summary>
    public void TurnBreakOn()
    {
        m_IsBreakOn = true;
    }

    /// <summary>Query if this object is detach.</summary>
    /// <returns>true if detach, false if not.</returns>
    public bool IsDetach()
    {
        return !m_Rigidbody.isKinematic;
    }

    /// <summary>Cleanups this object.</summary>
    /// <returns>true if it succeeds or throws an exception, false if not.</returns>
    public bool Cleanup()
    {
        // Only a weapon that has been unparented (dropped or broken loose) is destroyed; held
        // weapons and other types are left alone and return false.
        if (m_Rigidbody && m_Rigidbody.transform.parent == null && m_Type == Type.Weapon)
        {
            Weapon _weapon = m_Rigidbody.GetComponent<Weapon>();

            // The Weapon gets its own cleanup before its GameObject is destroyed.
            if (_weapon)
                _weapon.CleanUp();


            GameObject.Destroy(m_Rigidbody.gameObject);
            return true;
        }
        return false;
    }

    /// <summary>Breaks.</summary>
    /// <returns>true if it succeeds or throws an exception, false if not.</returns>
    public bool Break()
    {
        if (m_Type == Type.Weapon)
        {
            Weapon _weapon = m_Rigidbody.GetComponent<Weapon>();
            // Assumes a weapon rigidbody carries a Weapon component; the broken pieces inherit the
            // weapon's last measured velocity.
            _weapon.Break(m_Vel);
            // In diorama testing the weapon is unparented and deactivated; otherwise only its
            // renderer is hidden, so it stays in the hierarchy and can still be reattached.
            if (DioramaTesting.gIsOn)
            {
                m_Rigidbody.transform.parent = null;
                m_Rigidbody.gameObject.SetActive(false);
            }
            else
            {
                m_Rigidbody.gameObject.GetComponent<Renderer>().enabled = false;
            }
            return true;
        }
        return false;
    }

    /// <summary>Starts this object.</summary>
    public void Start()
    {
        // Re-captures the held pose at start, since Initialize may have run before the weapon was
        // placed under its final parent.
        if (m_Type == Type.Weapon && m_Rigidbody && m_Rigidbody.transform.parent != null)
        {
            m_Parent = m_Rigidbody.transform.parent;
            m_InitialRotation = m_Rigidbody.transform.localRotation;
            m_InitialPosition = m_Rigidbody.transform.localPosition;
            m_PrevPos = m_Rigidbody.transform.position;
        }
    }

    /// <summary>
    /// Drops the given amount of forces, to the given amount of torque.
    /// </summary>
    /// <param name="pBaseForce">    The base force.</param>
    /// <param name="pBaseTorque">   The base torque.</param>
    /// <param name="pRandomness">   The amount of randomness.</param>
    public void Drop(Vector3 pBaseForce, Vector3 pBaseTorque, float pRandomness)
    {
        if (m_Rigidbody != null)
        {
            // Resetting the previous position avoids a velocity spike on the next Update after the
            // jump in parenting.
            m_PrevPos = m_Rigidbody.transform.position;
            m_Rigidbody.transform.parent = null;
            m_Rigidbody.isKinematic = false;
            // Randomness is clamped to 0..1 and varies the scale around 1 by up to that much: 0
            // gives the base force, 1 anything from none to double.
            Vector3 _force = pBaseForce * (1f + Random.Range(-1f, 1f) * Mathf.Clamp01(pRandomness));
            Vector3 _torque = pBaseTorque * (1f + Random.Range(-1f, 1f) * Mathf.Clamp01(pRandomness));
            // VelocityChange ignores mass, and relative forces act in the rigidbody's local axes.
            m_Rigidbody.AddRelativeForce(_force, ForceMode.VelocityChange);
            m_Rigidbody.AddRelativeTorque(_torque, ForceMode.VelocityChange);

            if (m_Type == Type.Weapon)
            {
                Weapon _newWeapon = m_Rigidbody.GetComponent<Weapon>();

                if (_newWeapon && _newWeapon.m_IsPlayAttackParticleWhenDrop)
                {
                    if (_newWeapon.m_IsDetachAttackParticle)
                    {
                        // A detached attack particle is registered for diorama cleanup before it
                        // leaves the weapon, so it is still removed after the weapon goes.
                        EncounterSession.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(_newWeapon.m_AttackParticle.gameObject);
                        _newWeapon.m_AttackParticle.transform.parent = null;
                    }
                    _newWeapon.m_AttackParticle.Fire();
                }

                if (_newWeapon && _newWeapon.m_IsHideWeaponWhenDrop)
                {
                    _newWeapon.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Reattach if weapon
    /// </summary>
    public void Reattach()
    {
        if (m_Type == Type.Weapon)
        {
            m_Rigidbody.transform.parent = m_Parent;
            m_Rigidbody.transform.localPosition = m_InitialPosition;
            m_Rigidbody.transform.localRotation = m_InitialRotation;
            // Setting the body kinematic again makes IsDetach report false.
            m_Rigidbody.isKinematic = true;
            Renderer _renderer = m_Rigidbody.gameObject.GetComponent<Renderer>();
            if (_renderer)
                _renderer.enabled = true;
        }
    }

}

[System.Serializable]
/// <summary>An effect bundle, to pilfer FXbundle's audio, camera sequences, particles and breaking.</summary>
public class FXBundle : FullInspector.BaseObject                           
{
    public string m_CameraCutSequence;                                      /// <summary>Sequence of camera cutscenes to play.</summary>
    public GameObject[] m_Particles;                                        /// <summary>The particles.</summary>
    public AudioClip m_Sound;                                               /// <summary>The sound.</summary>
    public float m_Volume = 1f;                                             /// <summary>The volume.</summary>
    public string[] m_SpawnTarget;                                          /// <summary>Target for the spawn.</summary>
    public int m_CameraShakeLevel = -1;                                     /// <summary>The camera shake level.</summary>

    /// <summary>
    /// Plays the given parent
    /// </summary>
    /// <param name="_parent">The parent.</param>
    public void Play(CharacterEventListener _parent)
    {
        string specPath = string.Empty;

        //Dynamically determine if Player or Enemy's camera cut sequence is used
        if (_parent.transform.parent != null)
        {
            string _parentName = _parent.transform.parent.name;
            // Players 1 to 3 share the "Player" camera cut prefix; an unmatched or missing parent
            // name leaves the prefix empty.
            if (_parentName.StartsWith("Player 1"))
            {
                specPath = "Player";
            }
            else if (_parentName.StartsWith("Player 2"))
            {
                specPath = "Player";
            }
            else if (_parentName.StartsWith("Player 3"))
            {
                specPath = "Player";
            }
            else if (_parentName.StartsWith("Enemy"))
            {
                specPath = "Enemy";
            }
        }

        if (m_CameraCutSequence != null && m_CameraCutSequence != string.Empty)
        {
            //use m_ActiveDiorama so that it looks to diorama for CameraManager instead of Session Instance which could refer to DemoDiorama
            CameraCutManager _camCut = EncounterSession.Instance.m_ActiveDiorama.GetComponentInChildren<CameraCutManager>();
            if (_camCut){
                // The sequence name is the owner prefix followed by m_CameraCutSequence, e.g.
                // "Player" + "Hit" gives "PlayerHit".
                _camCut.PlayCameraCutSequence(specPath + m_CameraCutSequence, null, false);
            }
        }

        if (m_SpawnTarget != null && m_SpawnTarget.Length > 0)
        {
            foreach (string target in m_SpawnTarget)
            {
                // Named spawn targets that the listener lacks are skipped silently; each target
                // that is found spawns every particle.
                Transform _ts = _parent.m_Targets.Find(t => t.name == target);
                if (_ts)
                {
                    foreach (GameObject particle in m_Particles)
                    {
                        if (particle == null)
                        {
                            continue;
                        }

                        // Particles go on the "Overlay" layer and keep the prefab's own rotation.
                        HitEffect.InstantiateParticles(particle, LayerMask.NameToLayer("Overlay"), _ts.position, particle.transform.rotation);
                    }
                }
            }
        }
        else
        {
            foreach (GameObject particle in m_Particles)
            {
                if (particle == null)
                {
                    continue;
                }

                HitEffect.InstantiateParticles(particle, LayerMask.NameToLayer("Overlay"), _parent.transform.position, particle.transform.rotation);
            }
        }

        if (m_Sound)
        {
            if (_parent.transform.parent)
            {
                // Sound plays through the parent's AudioSource, replacing its current clip; a
                // listener with no parent falls back to a one-shot at its position.
                _parent.transform.parent.GetComponent<AudioSource>().clip = m_Sound;
                _parent.transform.parent.GetComponent<AudioSource>().volume = m_Volume;
                _parent.transform.parent.GetComponent<AudioSource>().Play();
            }
            else
            {
                AudioSource.PlayClipAtPoint(m_Sound, _parent.transform.position);
            }
        }

        // Any negative level, the default -1, disables camera shake.
        if (m_CameraShakeLevel >= 0)
        {
            _parent.CameraShake(m_CameraShakeLevel);
        }
    }

    void _instantiateParticles()
    {
        
    }
}

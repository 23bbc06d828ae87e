/*
 * Holds animation settings set in the Inspector: an animator, a controller, several indices,
 * trigger names and a camera-cut prefix number, with four fixed prefix names in gCameraCutPrefix.
 * Start calls Hookup once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TriggerSetter : MonoBehaviour
{
    public int m_CameraCutPrefix = 0;
    public Animator m_Animator;
    public RuntimeAnimatorController m_Controller;
    public int m_ControllerIndex;
    public int m_AnimatorIndex;
    public int m_Index;
    public List<string> m_Triggers = new List<string>();

    public static string[] gCameraCutPrefix = new string[4] { "Player1", "Player2", "Player3", "Enemy" };

    public void Hookup()
    {
        Animator animator = m_Animator;
        if(animator)
        {
        }
    }

    void Start()
    {
        Hookup();
    }
}

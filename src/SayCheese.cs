/*
 * On Start, points every CharacterEventListener then in the scene at m_LookAt, sets its
 * m_SayCheeseMode flag and moves it to the Overlay display layer; listeners created later are not
 * changed.
 */
using UnityEngine;

public class SayCheese : MonoBehaviour
{
    public Transform m_LookAt;

    void Start()
    {
        CharacterEventListener[] adventurers = FindObjectsOfType<CharacterEventListener>();
        foreach (CharacterEventListener cel in adventurers)
        {
            cel.m_LookAtTarget = m_LookAt;
            cel.m_SayCheeseMode = true;
            cel.SetDisplayLayer(CharacterEventListener.DisplayLayer.Overlay, 0);
        }
    }
}

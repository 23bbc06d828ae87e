/*
 * Unity component that stores a language code on its game object.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    public FTKHub.LanguageCode m_LanguageCode;
}

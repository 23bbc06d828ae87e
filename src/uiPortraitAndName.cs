/*
 * Fills a portrait, name and action point badge from one character.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiPortraitAndName : MonoBehaviour
{
    public RawImage m_RawImage;
    public Text     m_PlayerName;
    public uiActionPoint m_ActionPoint;

    public void Show(CharacterOverworld _cow)
    {
        this.gameObject.SetActive (true);

        m_RawImage.texture = _cow.m_UIPlayMainHud.m_Portrait.texture;
        m_PlayerName.text = _cow.m_CharacterStats.m_CharacterName;

        // The badge shows only on the character's turn while it is not waiting to respawn;
        // otherwise it is hidden.
        if(_cow.m_CharacterStats.m_IsMyTurn && !_cow.m_WaitForRespawn)
        {
            m_ActionPoint.SetPoints (_cow.m_CharacterStats.m_ActionPoints);
            m_ActionPoint.SetActive (true);
        }
        else
        {
            m_ActionPoint.Hide ();
        }
    }

    public void Hide()
    {
        gameObject.SetActive (false);
    }
}

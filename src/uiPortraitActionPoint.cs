/*
 * Drives a character portrait with an action point badge. Each cycle is expected to call
 * ResetShouldShow, then CalculateShouldShow for a character, then UpdateShow. UpdateShow applies
 * the visibility flag and, when the portrait is visible on that character's turn, shows movement
 * points based on the slot roll state.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiPortraitActionPoint : MonoBehaviour
{
    public RawImage     m_Portrait;
    public Image        m_GraveStone;
    public uiActionPoint m_ActionPoint;

    [System.NonSerialized]
    public CharacterOverworld m_Cow;

    private bool        m_ShouldShow;

    public void ResetShouldShow()
    {
        m_ShouldShow = false;
    }

    public void CalculateShouldShow (CharacterOverworld _cow, bool _alwaysShowPortrait = false)
    {
        // The badge is recoloured only when the tracked character changes.
        if(m_Cow != _cow)
        {
            m_Cow = _cow;
            m_ActionPoint.SetColor (m_Cow.m_CharacterStats.m_ColorMain);
        }

        // The portrait shows when the character is not visible, its navigator is scaled away from
        // one, it is waiting to respawn, or the caller forces it.
        m_ShouldShow = !_cow.IsVisible () || _cow.m_Navigator.localScale != Vector3.one || _alwaysShowPortrait || _cow.m_WaitForRespawn;
    }

    public void UpdateShow()
    {
        //Set active state 
        if(gameObject.activeSelf != m_ShouldShow)
        {
            gameObject.SetActive (m_ShouldShow);
        }

        // A hidden portrait returns before m_Cow is read, so it can be hidden before any character
        // is assigned.
        if (!m_ShouldShow)
        {
            return;
        }

        m_Portrait.texture = m_Cow.m_UIPlayMainHud.m_Portrait.texture;

        //Gravestone for new placeholders.
        if (m_GraveStone.gameObject.activeSelf == true)
        {
            m_GraveStone.gameObject.SetActive(false);
        }

        if (m_Cow.m_CharacterStats.m_IsMyTurn)
        {
            int points = 0;
            // Before rolling, points stay 0. While the first roll stage runs, the badge shows the
            // realm's base slots; in the second stage it adds the current successes, so 3 base
            // slots with 2 successes show 5. After the roll, the character's action points are
            // shown.
            if(!FTKUI.Instance.m_MovementSlots.m_HasSlotRolled)
            {
                if (FTKUI.Instance.m_MovementSlots.m_SlotRolling)
                {
                    int baseSlot = m_Cow.m_HexLand.GetOverworldRealmProperties().m_BaseSlots;
                    if(FTKUI.Instance.m_MovementSlots.m_SlotRolling2)
                    {
                        points = FTKUI.Instance.m_MovementSlots.m_CurrentSuccess + baseSlot;
                    }
                    else
                    {
                        points = baseSlot;
                    }
                    
                }
            }
            else
            {
                points = m_Cow.m_CharacterStats.m_ActionPoints;
            }

            m_ActionPoint.SetPoints (points);
        }

        // The badge is hidden off turn, and it keeps the last count it showed.
        m_ActionPoint.SetActive(m_Cow.m_CharacterStats.m_IsMyTurn);
    }
    

    public void Hide()
    {
        gameObject.SetActive (false);
    }

    /// <summary>
    /// Click event
    /// </summary>
    public void OnClick()
    {
        m_Cow.SetCameraTarget (false);
    }
}

/*
 * Dungeon diorama that swaps two layouts. SetStair shows the stair and hides the portal room, and
 * SetPortal does the reverse, so one layout is active after either call.
 */
using UnityEngine;

public class DioramaDungeonHarazuel2 : DioramaDungeon
{
    public GameObject m_HarazuelPortalRoom;
    public GameObject m_HarazuelStair;

    public GameObject m_ExplodeEffect;


    public void SetStair()
    {
        m_HarazuelStair.gameObject.SetActive(true);
        m_HarazuelPortalRoom.gameObject.SetActive(false);
    }

    public void SetPortal()
    {
        m_HarazuelStair.gameObject.SetActive(false);
        m_HarazuelPortalRoom.gameObject.SetActive(true);
    }
}

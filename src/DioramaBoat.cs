/*
 * Encounter diorama for boats: after base setup, it enables only the boat model whose ID matches
 * the session's boat entry and only the active layout's extra scenery, hiding all the others.
 */
using System.Collections.Generic;
using UnityEngine;

using GridEditor;

public class DioramaBoat : Diorama
{
    public Dictionary<FTK_boat.ID, Transform> m_BoatGeos = null;
    
    protected override void _initForEncounter(int _playerCount, int _enemyCount)
    {
        base._initForEncounter(_playerCount, _enemyCount);

        var miniHex = EncounterSession.Instance.m_Boat;
        var id = FTK_boat.GetEnum(miniHex.GetDBEntry().m_ID);

        foreach (var geo in m_BoatGeos)
        {
            geo.Value.gameObject.SetActive(id == geo.Key);
        }

        foreach (var layout in m_LayoutTable)
        {
            layout.Value.m_Others.gameObject.SetActive(layout.Key == m_LayoutID);
        }
    }
}

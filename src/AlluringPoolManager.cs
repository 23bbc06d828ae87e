/*
 * Collects every alluring pool POI at initialization, orders them by distance from the game's
 * start POI, and then forwards each turn update to the pools in that order. Each InitializeMC call
 * rebuilds the ordered list from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlluringPoolManager : GameLogicManagerBase {
    public List<MiniHexInfo> m_OrderedPools;

    public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame) {
        m_OrderedPools = new List<MiniHexInfo>();
        List<MiniHexInfo> list = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.AlluringPool);
        List<MiniHexInfo> list2 = new List<MiniHexInfo>(list);
        // Each pass moves the nearest remaining pool from the copy into m_OrderedPools. With
        // distances 5, 2 and 9, the order becomes 2, 5, 9.
        while (m_OrderedPools.Count != list.Count) {
            MiniHexInfo miniHexInfo = GetClosestPoolFromRemaining(list2);
            m_OrderedPools.Add(miniHexInfo);
        }
    }

    public override void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound) {
        foreach (MiniHexInfo m_OrderedPool in m_OrderedPools) {
            m_OrderedPool.UpdateTurnMC(_isNewRound);
        }
    }

    private MiniHexAlluringPool GetClosestPoolFromRemaining(List<MiniHexInfo> _remaining) {
        float num = float.PositiveInfinity;
        MiniHexAlluringPool result = null;
        foreach (MiniHexAlluringPool item in _remaining) {
            // Distance is always measured from the start POI, not from the previously chosen pool.
            // Because the test is strictly less-than, the earlier pool in the list wins a tie.
            float num2 = Vector3.Distance(GameLogic.Instance.GetGameDef().GetStartGamePOI_MCOnly().transform.position, item.transform.position);
            if (num2 < num) {
                num = num2;
                result = item;
            }
        }
        _remaining.Remove(result);
        return result;
    }
}

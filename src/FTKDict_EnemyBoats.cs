/*
 * Maps each enemy boat faction listed in EnemyBoats to its boat prefab, in a dictionary that
 * starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class FTKDict_EnemyBoats : FTKDictionary
{       
    public enum EnemyBoats
    {
        None = -1,
        Pirate,
        Undead,
        Ghost,
        Tribal,
        Cultist,
        Gold,
        Beastman,
        Goblin
    }

    public Dictionary<EnemyBoats,BoatPrefab> m_Dict = new Dictionary<EnemyBoats,BoatPrefab>();

}

/*
 * Debug helper that asks for an enemy to be spawned, through the SpawnEnemyHex RPC on GameFlowMC,
 * on a random neighbour of the overworld character's hex, using the enemy type typed into
 * m_ForceEnemyType.
 */
using UnityEngine;
using UnityEngine.UI;

public class FTKDebug : MonoBehaviour
{
    public Text m_ForceEnemyType;

    private static FTKDebug gFTKDebug = null;
    public static FTKDebug Instance
    {
        get
        {
            if (gFTKDebug == null)
                gFTKDebug = FindObjectOfType<FTKDebug>();

            return gFTKDebug;
        }
    }


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlaceRandomEnemy()
    {
        // The character comes from the Playmaker global game object named goOverworld.
        CharacterOverworld vCow = FTKUtil.GetPlaymakerGlobalGameObject("goOverworld").GetComponent<CharacterOverworld>();
        HexLand vHexLand = vCow.m_HexLand;
        vHexLand = vHexLand.GetRandomNeighbor(true);
        GameFlowMC.Instance.RPC("SpawnEnemyHex", vHexLand.m_ParentIndex, vHexLand.m_Index, m_ForceEnemyType.text);
    }
}

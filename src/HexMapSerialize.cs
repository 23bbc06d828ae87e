/*
 * Snapshots the hex map into parallel arrays that FullInspector can turn into JSON. Serialize
 * reads FTKHex in four groups: big hexes (key, position, Y rotation, reveal arrays), border hexes,
 * towns, and mini hexes of every other type. When _serialzeGameData is false, the enemy, camp,
 * poison, fire, volcano and mini-encounter types are left out and every state string is empty, so
 * only the map layout is kept. Save builds an instance, serializes it and writes the file.
 * Deserialize passes the object to SerializeGO.
 */
using System;
using FullInspector;
using UnityEngine;
using System.Collections.Generic;
using GridEditor;

public class HexMapSerialize
{
    public string[] m_BigHexArray;
    public Vector3[] m_BigHexPosArray;
    public float[] m_BigHexRotArray;
    public bool[] m_BigHexIsOceanArray;
    public int[][] m_HexLandRevealArray;
    public int[][] m_CloudRevealArray;
    public int[][] m_DarkCloudArray;

    public Vector3[] m_BorderHexPosArray;
    public float[] m_BorderHexRotArray;

    public string[] m_TownStateDataArray;

    public string[] m_MiniHexArray;
    public object[][] m_MiniHexInstArray;    
    public string[] m_MiniHexStateDataArray;

    public void Serialize(bool _serialzeGameData)
    {
        Debug.Log("[HexMapSerialize.Serialize] ENTERED");

        // All six big-hex arrays take the same count, so index i names the same hex in each.
        m_BigHexArray = new string[FTKHex.Instance.m_HexInfos.Count];
        m_BigHexPosArray = new Vector3[FTKHex.Instance.m_HexInfos.Count];
        m_BigHexRotArray = new float[FTKHex.Instance.m_HexInfos.Count];
        m_HexLandRevealArray = new int[FTKHex.Instance.m_HexInfos.Count][];
        m_CloudRevealArray = new int[FTKHex.Instance.m_HexInfos.Count][];
        m_DarkCloudArray = new int[FTKHex.Instance.m_HexInfos.Count][];
        m_BorderHexPosArray = new Vector3[FTKHex.Instance.m_BorderHexInfos.Count];
        m_BorderHexRotArray = new float[FTKHex.Instance.m_BorderHexInfos.Count];

        int i = 0;
        foreach (HexInfo hex in FTKHex.Instance.m_HexInfos)
        {
            string name = hex.name.Replace("(Clone)", "");
            m_BigHexArray[i] = SerializeGO.GetSerializeKeyForHexInfo(hex);
            m_BigHexPosArray[i] = hex.transform.position;
            // Only the Y angle is kept, in Unity's 0 to 360 degree euler range.
            m_BigHexRotArray[i] = hex.transform.rotation.eulerAngles.y;

            m_HexLandRevealArray[i] = hex.GetHexLandRevealArray();
            m_CloudRevealArray[i] = hex.GetCloudRevealArray();
            m_DarkCloudArray[i] = hex.GetDarkCloudArray();

            i++;
        }

        i = 0;
        foreach (HexInfo hex in FTKHex.Instance.m_BorderHexInfos)
        {
            m_BorderHexPosArray[i] = hex.transform.position;
            m_BorderHexRotArray[i++] = hex.transform.rotation.eulerAngles.y;
        }

        int numTowns = 0;
        int numRegularMiniHexInfos = 0;
        // This first pass only counts, so the arrays below can be allocated at exact size; j runs
        // over type values 0 to 20 cast to MiniHexType.
        for (int j = 0; j < 21; j++)
        {
            MiniHexInfo.MiniHexType cur_type = (MiniHexInfo.MiniHexType)j;
            if (!_serialzeGameData)
            {                
                // This exclusion list matches the one in the fill pass, so the counted sizes equal
                // the entries written later.
                if (cur_type == MiniHexInfo.MiniHexType.Enemy ||
                    cur_type == MiniHexInfo.MiniHexType.EnemyCamp ||
                    cur_type == MiniHexInfo.MiniHexType.Poison ||                    
                    cur_type == MiniHexInfo.MiniHexType.Fire ||
                    cur_type == MiniHexInfo.MiniHexType.Volcano ||
                    cur_type == MiniHexInfo.MiniHexType.MiniEncounter)
                {
                    continue;
                }
            }

            List<MiniHexInfo> curList = FTKHex.Instance.GetPOIList(cur_type);

            if (cur_type == MiniHexInfo.MiniHexType.Town)
            {
                // Town counts size the town arrays; every other type adds to the mini-hex arrays.
                numTowns += curList.Count;
            }
            else
            {
                numRegularMiniHexInfos += curList.Count;
            }
        }
        
        object[][] townData = new object[numTowns][];
        m_TownStateDataArray = new string[numTowns];
        i = 0;
        // Towns are found by walking big hexes that carry a town ID, not through the Town POI
        // list, so the number found can differ from numTowns.
        foreach (HexInfo hex in FTKHex.Instance.m_HexInfos)
        {
            if (hex.m_TownID != FTK_townStats.ID.None)
            {
                if (hex.m_TownHexLand.m_POI == null)
                {
                    Debug.LogWarning("[HexMapSerialize.Serialize] Found a null m_TownHexLand!");
                    // A skipped town does not advance i, so trailing slots in townData and
                    // m_TownStateDataArray stay null.
                    continue;
                }
                townData[i] = hex.m_TownHexLand.m_POI.GetInstantiationData();
                if (_serialzeGameData)
                {                    
                    m_TownStateDataArray[i] = hex.m_TownHexLand.m_POI.StateDataSerialize(true);
                }
                else
                {
                    // Layout-only saves store an empty string, so the state array stays the same
                    // length and order as the instantiation data.
                    m_TownStateDataArray[i] = String.Empty;
                }
                i++; 
            }
        }

        m_MiniHexArray = new string[numRegularMiniHexInfos];
        m_MiniHexInstArray = new object[numRegularMiniHexInfos][];
        m_MiniHexStateDataArray = new string[numRegularMiniHexInfos];

        int arrayPos = 0;
        // The fill pass walks types in the same order as the count pass, with arrayPos running
        // across all types. For example, 3 hexes of type 1 and 2 of type 2 fill slots 0 to 2, then
        // 3 to 4.
        for (int j = 0; j < 21; j++)
        {
            MiniHexInfo.MiniHexType cur_type = (MiniHexInfo.MiniHexType)j;
            if (cur_type == MiniHexInfo.MiniHexType.Town)
            {
                continue;
            }

            if (!_serialzeGameData)
            {
                if (cur_type == MiniHexInfo.MiniHexType.Enemy ||
                    cur_type == MiniHexInfo.MiniHexType.EnemyCamp ||
                    cur_type == MiniHexInfo.MiniHexType.Poison ||
                    cur_type == MiniHexInfo.MiniHexType.Fire ||
                    cur_type == MiniHexInfo.MiniHexType.Volcano ||
                    cur_type == MiniHexInfo.MiniHexType.MiniEncounter)
                {
                    continue;
                }
            }

            List<MiniHexInfo> curList = FTKHex.Instance.GetPOIList(cur_type);
            // A null list is skipped here and adds no entries.
            if (curList != null)
            {
                foreach (MiniHexInfo cur_mini_hex in curList)
                {
                    m_MiniHexInstArray[arrayPos] = cur_mini_hex.GetInstantiationData();
                    if (_serialzeGameData)
                    {                        
                        m_MiniHexStateDataArray[arrayPos] = cur_mini_hex.StateDataSerialize(true);
                    }
                    else
                    {
                        m_MiniHexStateDataArray[arrayPos] = String.Empty;
                    }
                    // The stored name drops the "(Clone)" suffix that Unity adds to instantiated
                    // objects.
                    m_MiniHexArray[arrayPos++] = cur_mini_hex.name.Replace("(Clone)", "");
                }
            }
        }
        Debug.Log("[HexMapSerialize.Serialize] EXIT");
    }

    public static void Save(string _filename, bool _isSerializeGameData)
    {
        HexMapSerialize ser = new HexMapSerialize();
        ser.Serialize(_isSerializeGameData);
        // FullInspector's FullSerializer backend turns the whole object, nested arrays included,
        // into JSON text.
        string json = FullInspector.SerializationHelpers.SerializeToContent<HexMapSerialize, FullInspector.FullSerializerSerializer>(ser);
        // Save to file
        System.IO.File.WriteAllText(_filename, json);
    }

    public void Deserialize(System.Action _onFinished)
    {
        // Restoring is delegated completely; _onFinished is passed through unchanged.
        SerializeGO.Instance.Deserialize(this, _onFinished);
    }
}

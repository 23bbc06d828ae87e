using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps each town's workshop type to its upgrade workshop.
/// </summary>
public class FTKDict_UpgradeWorkshops : FTKDictionary
{
    public Dictionary<string, UpgradeWorkshop> m_Dict = new Dictionary<string, UpgradeWorkshop>();

    public UpgradeWorkshop GetEntry(string _type)
    {
        UpgradeWorkshop workshop;
        m_Dict.TryGetValue(_type, out workshop);
        return workshop;
    }
}

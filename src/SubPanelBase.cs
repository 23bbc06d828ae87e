/*
 * Supplies a serializable canvas-name holder and a generic sub-panel base whose ThisHex casts the
 * owner's current mini hex to the panel's hex type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Google2u;

[Serializable]
public class CanvasGroupID
{
    public string m_CanvasName = string.Empty;

    public CanvasGroupID()
    {
        
    }

    public CanvasGroupID(string _n)
    {
        m_CanvasName = _n;
    }
};

public class SubPanelBase<T> : SubPanelBaseBase where T : MiniHexInfo
{

    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
    }

    public T ThisHex()
    {
        // The cast throws InvalidCastException if the owner's hex is not a T.
        return (T)m_Owner.m_ThisMiniHex;
    }
}

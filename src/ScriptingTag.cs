/*
 * Declares two metadata attributes for any code element: one holds a single string, the other
 * pairs a CharacterStats.EnemyTendency value with a bool flag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// AllowMultiple lets one element carry several of these, and Inherited = false keeps them from
/// being found on derived members.
/// </summary>
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class LookupDepend : Attribute
{
    public string m_TypeFuncName;
    public LookupDepend(string _fieldName)
    {
        m_TypeFuncName = _fieldName;
    }
}
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class TendencyHelper : Attribute
{
    public CharacterStats.EnemyTendency m_Tendency;
    public bool m_Highest;
    public TendencyHelper(CharacterStats.EnemyTendency _tendency, bool _highest)
    {
        m_Tendency = _tendency;
        m_Highest = _highest;
    }
}

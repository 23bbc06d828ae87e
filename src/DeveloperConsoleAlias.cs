/*
 * A serializable name/value pair that holds one console alias.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class DeveloperConsoleAlias
{
    public string aliasName = string.Empty;
    public string aliasValue = string.Empty;
}

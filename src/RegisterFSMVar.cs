/*
 * Serializable pairing of an FSM variable name with a Unity object.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using GridEditor;

[Serializable]
public class RegisterFSMVar
{
	public string m_VariableName;
	public UnityEngine.Object m_Object;
}

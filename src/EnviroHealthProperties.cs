/*
 * An environment effect with an end-of-turn health change, shown in the bad-stat colour.
 */
using UnityEngine;

[System.Serializable]
public class EnviroHealthProperties
{
	public enum EnviroType
	{
		None,
		Cold,
	}

	public EnviroType m_EnviroType = EnviroType.None;
	public int m_EndTurnHealthMod;

	public string GetDisplay()
	{
		// The key is STR_enviro plus the type name, e.g. STR_enviroCold.
		return FTKHub.Localized<Google2u.TextMisc>("STR_enviro" + m_EnviroType);
	}

	public Color GetDisplayColor()
	{
		return VisualParams.Instance.m_ColorTints.m_BadStatColor;
	}
}

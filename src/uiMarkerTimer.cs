using System;
using UnityEngine.UI;

// The turns left to a place that goes away (m_TurnCountFrom turns in all), shown over its hex.
public class uiMarkerTimer : uiMarkerHolder
{
	public Text m_Text;

	[NonSerialized]
	public MiniHexInfo m_MiniHexInfo;
	[NonSerialized]
	public int m_TurnCountFrom;

	public void UpdateTimer(int _currentTurns)
	{
		m_Text.text = (m_TurnCountFrom - _currentTurns).ToString();
	}
}

using UnityEngine;
using UnityEngine.UI;

// Fills the Text beside it with m_Key from the named text table.
public class FTKLocalizationUI : MonoBehaviour
{
	public enum TableName
	{
		None,
		Menu,
		Misc,
		Info,
		Items,
		Lore,
		Quest,
		Story,
		Characters,
		Enemy,
	}

	public TableName m_TableName = TableName.Menu;
	public string m_Key;

	private void OnEnable()
	{
		if (m_TableName != TableName.None)
		{
			GetComponent<Text>().text = FTKHub.LocalizeString(m_TableName.ToString(), m_Key);
		}
	}
}

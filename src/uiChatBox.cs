using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The chat of an online game: the last lines said and a field to type in.
public class uiChatBox : MonoBehaviour
{
	private static uiChatBox gInstance;

	public InputField m_InputField;
	public Text m_Log;
	public int m_MaxLines = 8;

	private List<string> m_Lines = new List<string>();

	public static uiChatBox Instance
	{
		get { return gInstance; }
	}

	private void Awake()
	{
		gInstance = this;
	}

	private void OnDestroy()
	{
		if (gInstance == this)
		{
			gInstance = null;
		}
	}

	public void AddMessage(Color _color, string _name, string _message)
	{
		m_Lines.Add(FTKUI.GetKeyInfoRichText(_color, false, string.IsNullOrEmpty(_name) ? _message : _name + ": " + _message));
		if (m_Lines.Count > m_MaxLines)
		{
			m_Lines.RemoveAt(0);
		}
		m_Log.text = string.Join("\n", m_Lines);
	}

	public bool IsTextInputInFocus()
	{
		return FTKInput.GetSelected() == m_InputField.gameObject;
	}

	// Enter puts the caret in the chat; pressed again it sends what was typed.
	public void OnPressEnter()
	{
		if (!IsTextInputInFocus())
		{
			EventSystem.current.SetSelectedGameObject(m_InputField.gameObject);
			return;
		}
		if (m_InputField.text.Trim().Length > 0)
		{
			GameFlow.Instance.ChatMessage(m_InputField.text);
		}
		m_InputField.text = string.Empty;
		EventSystem.current.SetSelectedGameObject(null);
	}
}

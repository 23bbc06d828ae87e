using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A text field in the focus scopes; its text button puts the caret in the field.
public class FTKInputFieldSelectable : FTKSelectable
{
	public InputField m_InputField;
	public uiFTKButton m_TextButton;
	public Text m_ButtonText;

	public string text
	{
		get { return m_InputField.text; }
		set { m_InputField.text = value; }
	}

	// The text button shows what the field holds.
	private void Awake()
	{
		if (m_TextButton)
		{
			m_TextButton.AssignButtonClickAction(Select);
		}
		if (m_ButtonText)
		{
			m_InputField.onValueChanged.AddListener(_text => m_ButtonText.text = _text);
		}
	}

	public void Select()
	{
		EventSystem.current.SetSelectedGameObject(m_InputField.gameObject);
	}

	public void SetInteractable(bool _interactable, bool _select)
	{
		m_InputField.interactable = _interactable;
		if (m_TextButton)
		{
			m_TextButton.m_UnitySelectable.interactable = _interactable;
		}
		if (_select)
		{
			Select();
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

// The glyph of a button prompt, from the mouse or the controller icon set of FTKUI.
public class uiButtonPromptPrefab : MonoBehaviour
{
	public Image m_Button;
	public Text m_Text;

	// _hideButton: the button is not this client's to press, so only the text shows.
	public void Initialize(uiButtonPromptTag.PromptType _type, Rewired.ControllerType _controllerType, uiButtonPromptTag.ControllerModel _model, bool _hideButton)
	{
		FTKUI.ButtonIconMap map = FTKUI.Instance.m_MouseIconMap;
		if (_controllerType == Rewired.ControllerType.Joystick && FTKUI.Instance.m_ControllerIconMaps.ContainsKey(_model))
		{
			map = FTKUI.Instance.m_ControllerIconMaps[_model];
		}
		switch (_type)
		{
			case uiButtonPromptTag.PromptType.Continue:
				m_Button.sprite = map.m_Continue;
				break;
			case uiButtonPromptTag.PromptType.Focus:
				m_Button.sprite = map.m_Focus;
				break;
			case uiButtonPromptTag.PromptType.MoreInfo:
				m_Button.sprite = map.m_MoreInfo;
				break;
			case uiButtonPromptTag.PromptType.StartGame:
				m_Button.sprite = map.m_StartGame;
				break;
			default:
				m_Button.sprite = map.m_WeaponInfo;
				break;
		}
		gameObject.SetActive(true);
		m_Button.gameObject.SetActive(!_hideButton);
	}
}

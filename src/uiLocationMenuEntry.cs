using System;
using System.Reflection;
using UnityEngine.UI;

// One button of the location menu; clicking it calls its method on the place for the hero.
public class uiLocationMenuEntry : uiFTKButton
{
	public Text m_Text0;

	[NonSerialized]
	public MethodInfo m_MethodInfo;

	private MiniHexInfo m_MiniHexInfo;
	private CharacterOverworld m_Cow;

	public void Initialize(MiniHexInfo _poi, CharacterOverworld _cow, MethodInfo _method, string _text)
	{
		gameObject.SetActive(true);
		m_MiniHexInfo = _poi;
		m_Cow = _cow;
		m_MethodInfo = _method;
		m_Text0.text = _text;
		AssignButtonClickAction(OnClick);
	}

	public void OnClick()
	{
		m_MethodInfo.Invoke(m_MiniHexInfo, new object[] { m_Cow });
	}

	public void EnableButton()
	{
		m_UnitySelectable.interactable = true;
	}

	public void DisableButton()
	{
		m_UnitySelectable.interactable = false;
	}
}

using UnityEngine;

// The character create screen: one target per slot for its uiQuickPlayerCreate, and the party buttons.
public class uiCharacterCreateRoot : MonoBehaviour
{
	public class DidYouKnow : MonoBehaviour
	{
		public CanvasGroup m_CanvasGroup;
	}

	public uiQuickPlayerCreate m_CreateUIPrefab;
	public Transform[] m_CreateUITargets;
	public Transform m_UIRoot;
	public Transform m_StartButton;
	public Transform m_BackButton;
	public Transform m_RandomizeButton;
	public Transform m_OneCharacterWarning;
	public Transform m_CoopButtons;
	public GameObject m_PressSpacePrompt;
	public DidYouKnow m_DidyYouKnow;
	public FTKInputFocus m_InputFocus;

	// The slots appear once the camera has panned over; the tip shows meanwhile.
	public void Show()
	{
		gameObject.SetActive(true);
		m_UIRoot.gameObject.SetActive(false);
		m_PressSpacePrompt.SetActive(false);
		m_OneCharacterWarning.gameObject.SetActive(false);
		m_DidyYouKnow.gameObject.SetActive(true);
		m_DidyYouKnow.m_CanvasGroup.alpha = 1f;
		m_InputFocus.UpdateSelectables();
	}

	public uiQuickPlayerCreate CreateUI(int _slot, string _name, string _content)
	{
		GameObject go = PhotonNetwork.InstantiateSceneObject(m_CreateUIPrefab.name, Vector3.zero, Quaternion.identity, 0, new object[] { _slot, _name, _content });
		return go.GetComponent<uiQuickPlayerCreate>();
	}

	public void RemoveFromSelectable(Transform _button)
	{
		m_InputFocus.m_Selectables.Remove(_button.GetComponent<FTKSelectable>());
	}

	// One target per character of this game.
	public void ShowSelectSlot()
	{
		for (int i = 0; i < m_CreateUITargets.Length; i++)
		{
			m_CreateUITargets[i].gameObject.SetActive(i < uiStartGame.Instance.m_ActualMaxCharCount);
		}
	}
}

/*
 * Makes the end-turn button clickable only for the owner of the current hero while no modal UI is
 * open, checking this every frame. A click goes to FTKHub.EndTurn.
 */
using UnityEngine;
using UnityEngine.UI;

// The HUD button that ends the local hero's turn on the map.
public class uiEndTurnButton : MonoBehaviour, OnOffManager.ISingleton
{
	public Button m_Button;

	private static uiEndTurnButton gInstance;

	public static uiEndTurnButton Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiEndTurnButton>();
			}
			return gInstance;
		}
	}

	public void InitializeSingleton()
	{
		gInstance = this;
	}

	void Awake()
	{
		m_Button.onClick.AddListener(OnClick);
	}

	void Update()
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		m_Button.interactable = cow && cow.IsOwner && !FTKUI.Instance.IsModal;
	}

	private void OnClick()
	{
		FTKHub.Instance.EndTurn();
	}
}

/*
 * Drives the dungeon choice panel for the current player. Show finds the dungeon on the player's
 * hex (the ground POI first, then an air-docked sky POI), fades the panel in and picks a state. A
 * cleared dungeon is marked clear here and on other clients and offers Leave. Otherwise an
 * encounter session is opened, and its continuation calls back into OnExplore. Button handlers
 * pass the choice to the turn logic through RPCs or an FSM event, and those that hide the panel go
 * through DisableMenu, which also clears the hover text set by the Select handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class uiExploreDungeonMenu : FTKInputFocus {

	public Text m_TextTitle;
	public Text m_TextPrompt;
	public Text m_TextOption;
	public Transform m_PortraitRoot;
	public RawImage m_Portrait;

	public Button m_BtnExplore;
	public Button m_BtnLeave;
	public Button m_BtnIgnore;
	public Button m_BtnDescend;

	private MiniHexDungeon m_ThisDungeon;
	public CanvasGroup m_CanvasGroup;

	void Awake()
	{
		m_ResetNavigationHistory = true;
		// Starts the hover hint blank; the Select handlers fill it and DisableMenu empties it
		// again.
		m_TextOption.text = string.Empty;
	}

	void SetStairs()
	{
		m_TextOption.gameObject.SetActive(false);
		m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu> ("STR_dungeonComeToStairwell");	
		m_BtnDescend.gameObject.SetActive(true);
		string btnText = FTKHub.Localized<Google2u.TextMenu> ("STR_buttonDescend");
		// Dungeon entries marked to go up reuse the same Descend button, relabelled Ascend.
		if (m_ThisDungeon.GetDBEntry().m_GoesUp) {
			btnText = FTKHub.Localized<Google2u.TextMenu>("STR_buttonAscend");
		}
		m_BtnDescend.GetComponentInChildren<Text>().text = btnText;
	}

	void SetLockedChest()
	{
		m_TextOption.gameObject.SetActive(false);
		m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu> ("STR_dungeonCantOpenChest");
		m_BtnExplore.gameObject.SetActive(true);
	}

	void SetCleared()
	{
		m_TextOption.gameObject.SetActive(false);
		m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu> ("STR_dungeonDungeonClear");
		m_BtnLeave.gameObject.SetActive(true);
	}

	void SetProceed()
	{
		m_TextOption.gameObject.SetActive(false);
		m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu> ("STR_dungeonDeepUnderground");
		m_BtnExplore.gameObject.SetActive(true);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		StartCoroutine (_showFadeIn ());

		FTKHelp.FTKTutorial.Instance.ShowTutorial (FTKHelp.FTKTutorial.Type.Trading);

		var cow =  GameLogic.Instance.GetCurrentCOW();


		if (cow.m_HexLand.m_POI) // basic hex
			m_ThisDungeon = (MiniHexDungeon)cow.m_HexLand.m_POI;
		else if (cow.m_HexLand.m_AirPOI && cow.m_HexLand.m_AirPOI.m_AirDock) // sky island
			m_ThisDungeon = (MiniHexDungeon)cow.m_HexLand.m_AirPOI;

		m_TextTitle.text = string.Format(FTKHub.Localized<Google2u.TextMisc> ("STR_playersTurn"), cow.m_CharacterStats.m_CharacterName);
		m_BtnExplore.gameObject.SetActive(false);
		m_BtnLeave.gameObject.SetActive(false);
		m_BtnIgnore.gameObject.SetActive(false);
		m_BtnDescend.gameObject.SetActive(false);

		bool UnlockedChest = false;
		// The cleared state is set locally and on every other client through RPCAllButSelf, so all
		// copies agree before Leave is offered.
		if(m_ThisDungeon.IsDungeonCleared())
		{
			m_ThisDungeon.SetClear();
            m_ThisDungeon.RPCAllButSelf("SetClear", null);
			SetCleared();
		}
		else{
			SetProceed();
			UnlockedChest = true;
		}

		m_Portrait.texture = cow.m_UIPlayMainHud.m_Portrait.texture;

		// Replaces the prompt and hides the Explore button that SetProceed just showed. The
		// encounter session runs instead, and when it continues, UseInventoryContinue leads into
		// OnExplore. Only the cleared branch gives this menu input focus.
		if (UnlockedChest) {
			m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu> ("STR_dungeonUseInventory");	
			m_BtnExplore.gameObject.SetActive(false);
			EncounterSessionMC.Instance.InitiateEncounterSession(cow.m_FTKPlayerID, 
			                                                     EncounterSession.Instance.m_Players,
			                                                     string.Empty, 
			                                                     EncounterSessionMC.EncounterLocation.Dungeon,
			                                                     string.Empty, 
			                                                     MiniHexDungeon.EncounterType.Ready, 0, new string[0], new HexLandID[1]{cow.m_HexLand.GetHexLandID()}, GameFlow.CombatType.Fight, null,						     
			            0, 0, 0, 0, 0, null, null, null, HexLandID.NullHexLandID, new ContinueFSM(UseInventoryContinue));

		} else
			FTKInput.Instance.SetFocus(this);
	

		if (cow.m_PhotonView.isMine && GameLogic.Instance.IsMultiplayer()||GameLogic.Instance.IsLocalMultiplayer())
		    cow.Vibrate();
			
	}

	public void UseInventoryContinue()
	{
		OnExplore ();
	}

	public void OnExplore()
	{
		DisableMenu ();

		// On a stair encounter, exploring counts as taking the stairs and sends the same RPC as
		// OnDescend. Otherwise the current character's turn FSM gets the exploreDungeon event.
		if (m_ThisDungeon.m_EncounterType == MiniHexDungeon.EncounterType.Stair) {
			GameLogic.Instance.GetCurrentCOW().RPCAllSelf("DungeonStairDecision", true);
		} else {
			GameLogic.Instance.GetCurrentCOW().m_TurnEngage.SendEvent("exploreDungeon");
		}
	}	

	public void OnIgnore()
	{
		EncounterSessionMC.Instance.RPC("EncounterFinished",true, false);
	}

	public void OnLeave()
	{ 
		DisableMenu ();
		// Sends false, the opposite decision to the true sent by OnDescend.
		GameLogic.Instance.GetCurrentCOW().RPCAllSelf("DungeonStairDecision", false);
	}

	IEnumerator _showFadeIn()
	{
		float totalTime = 0.2f;
		float currentTime = 0.0f;
		m_CanvasGroup.alpha = 0.0f;
		// Alpha rises linearly over 0.2 s; at 60 fps (about 0.0167 s a frame) that takes roughly
		// 12 frames. The last step can overshoot, e.g. 0.208/0.2 = 1.04, so alpha is set to
		// exactly 1 after the loop.
		while (currentTime < totalTime) {
			currentTime += Time.deltaTime;
			m_CanvasGroup.alpha = currentTime/totalTime;
			yield return null;
		}
		m_CanvasGroup.alpha = 1.0f;
	}

	public void OnDescend()
	{
		DisableMenu ();
		GameLogic.Instance.GetCurrentCOW().RPCAllSelf("DungeonStairDecision", true);
	}

	public void OnDescendSelect()
	{
		m_TextOption.text = FTKHub.Localized<Google2u.TextMenu> ("STR_dungeonDescendNextLevel");	
	}

	public void OnExploreSelect()
	{
		m_TextOption.text = FTKHub.Localized<Google2u.TextMenu> ("STR_dungeonProceedFurther");
	}

	public void OnLeaveSelect()
	{
		m_TextOption.text = FTKHub.Localized<Google2u.TextMenu> ("STR_dungeonSafelyLeave");
	}

	void DisableMenu()
	{

		// Halts the fade-in if a choice is made within its 0.2 s.
		StopAllCoroutines(); // just in case

		// Turns off player HUDs on every client, this one included.
		EncounterSession.Instance.RPCAllSelf("TurnOffAllPlayerHuds", null);
        
		gameObject.SetActive (false);
		m_TextOption.text = string.Empty;
	}

}

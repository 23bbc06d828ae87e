/*
 * Shows the panel for a character's movement or action roll on the overworld.
 * ComputeActionSlotResults decides how many slots to roll and what each slot shows. It then calls
 * ShowActionPanelRPC through RPCAllSelf, and that runs Initialize. Initialize resets the panel,
 * fills in the portrait and title, and starts SlotDisplayExpand, which passes the results to
 * SetSlotResults in the SlotControl base. A separate skip-turn path shows a text line instead of
 * slots and closes SkipTurnUI after a timeout or a click. Disengage fades the panel out, and
 * ForceHide stops every coroutine and hides the panel at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GridEditor;

public class uiMovementSlots : SlotControl {

	public RectTransform m_Root;
	public Text m_Title;
	public Text m_SkipTurnInfo;
	public RawImage m_PlayerPortrait;
	public AnimationCurve m_ExpandCurve;
	public float m_TransitionTime = 1f;
	public float m_SlotAppearDelay = 0.8f;
	public float m_FadeOutTime = 2f;
	public CanvasGroup m_CanvasGroup;
	public uiButtonPromptTag m_ButtonPromptTag;

	/// <summary>
	/// Set to true when FadeOut starts. Set back to false by either initializer, and not by FadeOut
	/// itself.
	/// </summary>
	[System.NonSerialized] public bool m_IsFading;

	public void Initialize(FTK_weaponStats2.SkillType _skill, string[] _slotResults, int _slotSuccess, SlotType _type, FTKPlayerID _fid, int _spentFocus)
	{
		// Hides the panel first, so coroutines left over from an earlier roll stop before the
		// panel is used again.
		ForceHide();

		CharacterOverworld cow = _fid.GetCow();

		BaseInitialize(cow);
		m_SkipTurnInfo.gameObject.SetActive(false);
		SetRollingMovementDisplay(0);

		m_IsFading = false;

		SetPreSlotRoll(_slotResults.Length, 0, _skill.ToString(), false);

		// Only SlotType.action starts the expand animation. Other types leave the panel shown with
		// no roll under way.
		switch (_type )
		{
			case SlotType.action:
				StartCoroutine(SlotDisplayExpand(cow, _skill, _slotResults, _slotSuccess, _spentFocus));
				break;
		}
	}	
		
	public void InitializeSkipTurn(CharacterOverworld _cow)
	{
		ForceHide();

		BaseInitialize(_cow);

		m_SkipTurnInfo.gameObject.SetActive(true);
		string skipTurnInfo = FTKHub.Localized<Google2u.TextMisc>("STR_HudSkipTurnSlotDisplay");

		// Catches any exception, such as indexing an empty m_SkipTurnHistory, and puts "???" in
		// the message instead.
		try
		{
			skipTurnInfo = string.Format(skipTurnInfo, _cow.m_SkipTurnHistory[0]);
		}
		catch
		{
			Debug.Log("No skip turn history, yet something called a Skip Turn");
			skipTurnInfo = string.Format(skipTurnInfo, "???");
		}

		m_SkipTurnInfo.text = skipTurnInfo;

		if (_cow.IsOwner)
		{
			var message = FTKHub.Localized<Google2u.TextMisc>("STR_HudSkipTurn");
			_cow.SpawnHudText(message, FTK_slotOutputMeaning.SlotSuccessAudioID.Play_mus_slot_success_neu.ToString());
		}

		// The history entry is read above, before RemoveSkipTurn is called.
		_cow.RemoveSkipTurn();
		// A skipped turn has no rolls, so every slot object stays hidden.
		foreach (SlotProperty sp in m_Slots)
			sp.gameObject.SetActive(false);

		m_IsFading = false;

		StartCoroutine(SlotDisplayExpandSkipTurn(_cow));
	}
	/// <summary>
	/// Does nothing if the root is already inactive. Setting alpha back to 1 means a FadeOut cut
	/// off partway does not leave the next panel partly transparent.
	/// </summary>
	public void ForceHide()
	{
		if (m_Root.gameObject.activeSelf)
		{
			StopAllCoroutines();

            _disableSlotObjects();

			StopAllCoroutines();
			m_CanvasGroup.alpha = 1;
			m_Root.gameObject.SetActive(false);
		}
	}
	void BaseInitialize(CharacterOverworld _cow)
	{
	    m_ButtonPromptTag.InitializeActionSlot(_cow);
        m_Root.gameObject.SetActive(true);
		m_SlotParent.gameObject.SetActive(true);

		m_PlayerPortrait.texture = _cow.GetPortraitTexture();
		m_Title.text = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_playersTurn"), _cow.m_CharacterStats.m_CharacterName);
	}
	public void SetRollingMovementDisplay(int _value)
	{
		m_ButtonPromptTag.OverrideDisplay(string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_RollingMovement"), "<b>" + _value + "</b>"));
	}

	public void Disengage()
	{
		StartCoroutine(FadeOut());
	}
	/// <summary>
	/// Alpha is the fraction of m_FadeOutTime still left, shaped by m_ExpandCurve. With a time of
	/// 2, after 0.5s the curve is evaluated at 1.5/2 = 0.75.
	/// </summary>
	IEnumerator FadeOut()
	{
		m_IsFading = true;

		bool skip = false;
		float stopTime = Time.time + m_FadeOutTime;
		while (Time.time < stopTime && !skip )
		{
			float alpha = Mathf.Clamp01((stopTime - Time.time) / m_FadeOutTime);
			float scale = Mathf.Lerp(0, 1, m_ExpandCurve.Evaluate(alpha));
			m_CanvasGroup.alpha = scale;
			yield return null;
		}

		_disableSlotObjects();

		m_CanvasGroup.alpha = 1;
		m_Root.gameObject.SetActive(false);
	}
	/// <summary>
	/// Stretches the panel along X from 0 to 1 over m_TransitionTime, then waits m_SlotAppearDelay.
	/// A skip click ends both waits early, and the skip flag is handed to SetSlotResults.
	/// </summary>
	IEnumerator SlotDisplayExpand(CharacterOverworld _cow, FTK_weaponStats2.SkillType _skill, string[] _slotResults, int _slotSuccess, int _spentFocus)
	{
		uiCanvasGroupHideDuringSlot.SetAlpha(1);
		uiCanvasGroupHideDuringSlot.SetInteractable(true);
		m_Root.gameObject.SetActive(true);
		m_CanvasGroup.alpha = 1;

		bool skip = false;
		FTKInput.Instance.ResetLeftClick();
		float stopTime = Time.time + m_TransitionTime;
		while (Time.time < stopTime && !skip)
		{
			// This is the elapsed fraction. With m_TransitionTime 1, at 0.25s elapsed the curve is
			// evaluated at 0.25.
			float alpha = Mathf.Clamp01(1 - (stopTime - Time.time) / m_TransitionTime);
			float scale = Mathf.Lerp(0, 1, m_ExpandCurve.Evaluate(alpha));
			transform.localScale = new Vector3(scale, 1, 1);
			skip = FTKInput.Instance.CheckSkipClick();
			yield return null;
		}
		// Sets full scale directly, because the loop can stop on a skip or between frames before
		// the curve reaches 1.
		transform.localScale = Vector3.one;

		stopTime = Time.time + m_SlotAppearDelay;
		while (Time.time < stopTime && !skip)
		{
			skip = FTKInput.Instance.CheckSkipClick();
			yield return null;
		}

		SetSlotResults(skip, _cow.m_FTKPlayerID, _spentFocus, _slotResults, _slotSuccess, _skill.ToString(), SlotType.action, -1);
	}
	IEnumerator SlotDisplayExpandSkipTurn(CharacterOverworld _cow)
	{
		uiCanvasGroupHideDuringSlot.SetAlpha(1);
		uiCanvasGroupHideDuringSlot.SetInteractable(true);
		m_CanvasGroup.alpha = 1;

		bool skip = false;
		FTKInput.Instance.ResetLeftClick();
		float stopTime = Time.time + m_TransitionTime;
		while (Time.time < stopTime && !skip)
		{
			float alpha = Mathf.Clamp01(1 - (stopTime - Time.time) / m_TransitionTime);
			float scale = Mathf.Lerp(0, 1, m_ExpandCurve.Evaluate(alpha));
			transform.localScale = new Vector3(scale, 1, 1);
			skip = FTKInput.Instance.CheckSkipClick();
			yield return null;
		}
		transform.localScale = Vector3.one;

		stopTime = Time.time + m_SlotAppearDelay;
		while (Time.time < stopTime && !skip)
		{
			skip = FTKInput.Instance.CheckSkipClick();
			yield return null;
		}

		// stopTime is reused here as a countdown from m_ActionSlotDisplayTimeout, lowered by
		// deltaTime each frame. The wait ends at zero or on a click.
		stopTime = VisualParams.Instance.m_ActionSlotDisplayTimeout;
		while (!skip)
		{
			if (stopTime > 0)
			{
				stopTime -= Time.deltaTime;
				skip = FTKInput.Instance.CheckSkipClick();
				yield return null;
			}
			else
				break;
		}

		// Passes whether the current character's player is local.
		SkipTurnUI.Instance.Close(GameLogic.Instance.GetCurrentCOW().m_FTKPlayerID.IsLocal());
	}

	/// <summary>
	/// Slot counts start from the realm's terrain properties. In a boat, counts come from the
	/// boat's entry and the skill is talent. In an airship that is in the air, it is 4 base and 4
	/// extra with luck. Otherwise ExtraActions are added to the base count.
	/// </summary>
	public void ComputeActionSlotResults(CharacterOverworld _cow)
	{
		AudioManager.Instance.AudioEvent("Play_gui_ex_turn_roll_scroll");

		FTK_weaponStats2.SkillType skill = FTK_weaponStats2.SkillType.quickness;

		if (_cow.m_CharacterStats.m_ActionPoints > 0)
			Debug.LogError(_cow.m_CharacterStats.m_CharacterName + " turn start action points are not zero");

		int numExtraSlots = _cow.m_HexLand.GetOverworldRealmProperties().m_TerrainSlots;
		int numBaseSlots = _cow.m_HexLand.GetOverworldRealmProperties().m_BaseSlots;
		int totalSuccess = 0;
		bool autoWalkInBoat = false;

		if (_cow.IsInBoat())
		{
			skill = FTK_weaponStats2.SkillType.talent;

			MiniHexBoat boat = (MiniHexBoat)_cow.GetPOI();
			numBaseSlots = boat.GetDBEntry().m_BaseSlotRoll;
			numExtraSlots = boat.GetDBEntry().m_TerrainSlotRoll;

			//Songstress
			if (HauntManager.TestScourge(HauntManager.Scourge.Songstress, true))
				autoWalkInBoat = true;
		}
		else if (_cow.IsInAirShip() && _cow.IsInAir() )
		{
			skill = FTK_weaponStats2.SkillType.luck;
			numBaseSlots = 4;
			numExtraSlots = 4;
		}
		else
		{ 
			numBaseSlots += _cow.m_CharacterStats.ExtraActions;
		}

		// Each count is raised to at least 1, before the override can set extras to 0.
		numBaseSlots = Mathf.Max(numBaseSlots, 1);
		numExtraSlots = Mathf.Max(numExtraSlots, 1);

		if (_cow.m_CharacterStats.m_MaxActionsOverride > 0)
		{
            numBaseSlots = _cow.m_CharacterStats.m_MaxActionsOverride;
            numExtraSlots = 0;
        }

        int masCheck = 0;
		// Extra slots are trimmed before base slots until the total fits m_MaxSlots. For example,
		// base 3 and extra 5 with a max of 6 end as 3 and 3. At most 11 decrements are made before
		// the loop logs and gives up.
		while ( (numBaseSlots + numExtraSlots) > GameFlow.Instance.m_MaxSlots )
		{
			if (numExtraSlots > 0)
				numExtraSlots -= 1;
			else if (numBaseSlots > 0)
				numBaseSlots -= 1;

			++masCheck;
			if( masCheck > 10)
			{
				Debug.Log("Movement roll error");
				break;
			}
		}

		int numSlots = numBaseSlots + numExtraSlots;

		string[] slotResults = new string[numSlots];

        bool isBadWeather = GameLogic.Instance.m_WeatherManager.IsItBadWeather();
        int terrainResultsSoFar = 0;
		bool isRoyalDrollResultGenerated = false; 
		bool isRollOfTheEmperorResultGenerated = false; 

		// The first numBaseSlots slots always succeed. Each remaining slot rolls the skill. The
		// first success can go to the Royal Droll value. In bad weather, one success whose
		// vitality roll fails becomes "badweather". Any other success counts, and a failed roll
		// gives "miss".
		for (int i = 0; i < slotResults.Length; i++)
		{
			if (i < numBaseSlots)
			{
				slotResults[i] = "base" + skill.ToString();
			}
			else if( _cow.m_CharacterStats.m_SkillRoll[skill].Roll(0) )
			{
				if( DidRoyalDrollTakeSlot() && !isRoyalDrollResultGenerated )
				{
					isRoyalDrollResultGenerated = true;
					slotResults[i] = SlotSystemBase.RoyalDrollSlotValue;
				}
                else if (isBadWeather && !isRollOfTheEmperorResultGenerated && !_cow.m_CharacterStats.m_SkillRoll[FTK_weaponStats2.SkillType.vitality].Roll(0))
                {
                    isRollOfTheEmperorResultGenerated = true;
                    slotResults[i] = "badweather";
                }
                else
                {
                    ++terrainResultsSoFar;
					++totalSuccess;
					slotResults[i] = skill.ToString();
				}
				
			}
			else
			{
				slotResults[i] = "miss";
			}
		}

		// Action points are the base slots plus the terrain successes. totalSuccess grows in step
		// with terrainResultsSoFar.
		_cow.UpdatePlayerAction(numBaseSlots + terrainResultsSoFar);

		if (autoWalkInBoat)
		{
			_cow.m_AutoWalkHex = _cow.m_HexLand.GetRandomWalkHex();
			_cow.m_IsAutoWalk = true;
		}

		// numBaseSlots goes in the _spentFocus position of the RPC.
		RPCAllSelf("ShowActionPanelRPC", skill, slotResults, totalSuccess, SlotType.action, _cow.m_FTKPlayerID, numBaseSlots);
	}

	/// <summary>
	/// This overload shows a rolled result. The overload taking only a player ID shows a skipped
	/// turn instead.
	/// </summary>
	[PunRPC]
	public void ShowActionPanelRPC(FTK_weaponStats2.SkillType _skill, string[] _slotResults, int _slotSuccess, SlotType _type, FTKPlayerID _fid, int _spentFocus)
	{
		Initialize(_skill, _slotResults, _slotSuccess, _type, _fid, _spentFocus);
	}

	[PunRPC]
	public void ShowActionPanelRPC(FTKPlayerID _fid)
	{
		InitializeSkipTurn(_fid.GetCow());
	}

	/// <summary>
	/// Shows the successes so far plus _spentFocus. For rolls from ComputeActionSlotResults,
	/// Initialize received numBaseSlots in that position, so 3 base slots and 2 successes display
	/// 5.
	/// </summary>
	public override void OnEachSlotRolledEvent(int _currentSuccess, int _spentFocus)
	{
		SetRollingMovementDisplay(_currentSuccess + _spentFocus);
	}
}

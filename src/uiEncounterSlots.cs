/*
 * Runs the encounter skill-roll slots. RollSlots waits for the focus animation, decides each slot,
 * sends the result array to all peers through an RPC on EncounterSession and then fires the
 * "afterroll" event. DisplaySlots reveals the results slot by slot, highlights the legend entry
 * and applies the outcome. For the owning character it also spends focus, grants XP and reports to
 * the active sub-panel before the slots are reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GridEditor;

public class uiEncounterSlots : SlotSystemBase
{
	/// <summary>
	/// Filled through ref by the FTKEventManager constructor in Awake, so Awake must run before
	/// RollSlots_CR calls it.
	/// </summary>
	private FTKEventManager.DCallEventsByName m_CallEventsByName;
	public FTKEventManager m_Events;
	public uiEncounterMenu m_Owner;

	protected override void Awake()
	{
		base.Awake();

		m_Events		= new FTKEventManager(new List<string>() { "afterroll" }, ref m_CallEventsByName);
	}

	public void PrepareSlots( CharacterOverworld _cow, FTK_slotOutput.ID _slotOutputID, FTK_weaponStats2.SkillType _skillRoll, bool _deadSlotPreview )
	{
		gameObject.SetActive(true);
		FTK_slotOutput outputEntry = FTK_slotOutputDB.GetDB().GetEntry( _slotOutputID );
		SetPreSlotRoll( outputEntry.m_SlotAmount, _cow.m_CharacterStats.SpentFocus, _skillRoll.ToString(), _deadSlotPreview, true );
	}

	public void RollSlots( FTK_slotOutput.ID _slotOutputID, FTK_weaponStats2.SkillType _skillRoll, CharacterOverworld _cow )
	{
		StartCoroutine( RollSlots_CR( _slotOutputID, _skillRoll, _cow ) );
	}

	private IEnumerator RollSlots_CR( FTK_slotOutput.ID _slotOutputID, FTK_weaponStats2.SkillType _skillRoll, CharacterOverworld _cow )
	{
		//MAKE SURE IT FINISHES OTHERWISE IT WILL BLOCK THE NEXT ANIMATION
		while (_cow.m_UIPlayMainHud.m_FocusAnimatingCount != 0)
		{
			yield return null;
		}

		FTK_slotOutput outputEntry	= FTK_slotOutputDB.GetDB().GetEntry(_slotOutputID);
		string goodSlot				= _skillRoll.ToString();
		int slotAmount				= outputEntry.m_SlotAmount;

		// Modifier comes from the POI on the character's hex and stays 0 when there is none.
		float skillMod = 0.0f;
		if (_cow.m_HexLand.m_POI)
		{
			skillMod = _cow.m_HexLand.m_POI.GetSkillModifier(_slotOutputID, _cow);
		}
		string[] results = new string[slotAmount];
		int slotSuccess = 0;
		bool drolled = false;
		
		// Each slot takes the first matching rule: a cheat or forced fail gives a miss; a slot
		// below the spent focus, an ace cheat or forced pass succeeds outright; otherwise the
		// skill rolls. With 5 slots and 2 focus spent, slots 0 and 1 pass and slots 2 to 4 roll.
		for (int index = 0; index < slotAmount; ++index)
		{
			if ( GameCheat.Instance.m_FailSkillRoll || outputEntry.m_ForceResult == FTK_slotOutput.ForceSlotResult.Fail )
			{
				results[index] = "miss";
			}
			else if (index < _cow.m_CharacterStats.SpentFocus || GameCheat.Instance.m_AceSkillRoll || outputEntry.m_ForceResult == FTK_slotOutput.ForceSlotResult.Pass)
			{
				results[index] = goodSlot;
                ++slotSuccess;
			}
			else if (_cow.m_CharacterStats.m_SkillRoll[_skillRoll].Roll(skillMod))
			{
				// Only one successful roll per call can go to DidRoyalDrollTakeSlot; that slot
				// gets RoyalDrollSlotValue and is not counted in slotSuccess.
				bool royalDrollPannasangAssura		= !drolled && DidRoyalDrollTakeSlot();
				
				if ( royalDrollPannasangAssura )
				{								
					results[index] = RoyalDrollSlotValue;
					drolled = true;
				}
				else
				{
					results[index] = goodSlot;
					++slotSuccess;
				}
			}
			else
			{
				results[index] = "miss";
			}
		}

		// Results, success count and spent focus go to every peer, self included, together with
		// the player and output IDs.
		EncounterSession.Instance.RPCAllSelf( "SetEncounterSlotResults", new object[] { _cow.m_FTKPlayerID, _slotOutputID, results, slotSuccess, _cow.m_CharacterStats.SpentFocus } );
		//QUEST EVENT
		m_CallEventsByName( "afterroll", null );
	}

	public IEnumerator DisplaySlots( CharacterOverworld _cow, FTK_slotOutput.ID _slotOutputID, string[] _results, int _slotSuccess, int _spentFocus )
	{
		FTK_slotOutput outputEntry		= FTK_slotOutputDB.GetDB().GetEntry( _slotOutputID );
		FTK_weaponStats2.SkillType skillToRoll				= outputEntry.m_TestSkill;

		// When the panel is not yet shown, it is prepared here and the owner's active sub-panel is
		// hidden.
		if ( !gameObject.activeSelf )
		{
			PrepareSlots( _cow, _slotOutputID, skillToRoll, false );
			m_Owner.m_ActiveSubPanel.gameObject.SetActive( false );
		}

		FTK_progressionTier.ID progression = FTK_progressionTier.ID.None;

		//Update SkillType if the POI uses a different skill
		if(_cow.GetPOI() is MiniHexDungeon)
		{
			MiniHexDungeon hexDungeon = (MiniHexDungeon) _cow.GetPOI();
			progression = FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfDungeon(hexDungeon.m_ID, hexDungeon.GetDungeonType(), hexDungeon.m_HexLand.m_HexInfo.m_Realm, hexDungeon.m_HexLand.m_HexInfo.m_StageIndex, hexDungeon.m_Level, hexDungeon.m_InstanceID);
		}
		else if(_cow.GetPOI() is MiniEncounter)
		{
			MiniEncounter miniEncounter = (MiniEncounter) _cow.GetPOI();

			skillToRoll = miniEncounter.m_SkillRoll;
		}

		SetPreSlotRoll( _results.Length, _spentFocus, skillToRoll.ToString(), false, false );
		yield return new WaitForSeconds( VisualParams.Instance.m_EncounterSlotDelaySpeed );

		// When focus covered every slot nothing animates and only the legend is highlighted;
		// otherwise reveal starts at _spentFocus, e.g. 5 results with 2 focus shows slots 2, 3 and
		// 4, the last one flagged and followed by the highlight.
		if ( _spentFocus == _results.Length )
		{
			if ( uiSlotLegend.Instance.m_LegendOn )
			{
				uiSlotLegend.Instance.HighLightLegendEntry( _slotSuccess );
			}
		}
		else
		{
			for ( int index = _spentFocus; index < _results.Length; ++index )
			{
				bool playSound = index >= _spentFocus;
				
				m_Slots[ index ].Show( this, _results[ index ], index == _results.Length - 1, false, false, false, false, playSound );
			
				if ( index == _results.Length - 1 && uiSlotLegend.Instance.m_LegendOn )
				{
					uiSlotLegend.Instance.HighLightLegendEntry( _slotSuccess );
				}

				yield return new WaitForSeconds( VisualParams.Instance.m_EncounterSlotDelaySpeed );
			}
		}

		// Adds the character's current SpentFocus, not the _spentFocus argument.
		FTKGameStats.Inst.m_EncounterFocus += _cow.m_CharacterStats.SpentFocus;

		uiSlotLegend.SlotOutput output = uiSlotLegend.Instance.GetSlotOutputResult( _slotSuccess, _slotOutputID, progression );
		FTK_slotOutputMeaning.ID meaning = output != null ? output.m_Meaning : default(FTK_slotOutputMeaning.ID);
		yield return new WaitForSeconds( VisualParams.Instance.m_EncounterSlotDelaySpeed );

		if ( output != null )
		{
			ApplyQuickSlotOutputMeaning( _cow, output );
		}

		// Only the owner spends the focus: SpentFocus drops by the slot count before
		// ResetSpentFocus, and XP is the output's reward scaled by the game stage and progression
		// tier.
		if ( _cow.IsOwner )
		{
			_cow.m_CharacterStats.SpentFocus -= _results.Length;
			_cow.m_CharacterStats.ResetSpentFocus(true);

			if ( output != null)
			{
				int xpAmount = GameLogic.Instance.GetGameDef().GetGameStage().GetXpReward( output.m_XpReward, progression);

				_cow.m_CharacterStats.UpdateXP( xpAmount, true, true );
			}
		}
		
		yield return new WaitForSeconds( VisualParams.Instance.m_EncounterSlotFinishSpeed );
		
		if ( _cow.IsOwner )
		{
			m_Owner.m_ActiveSubPanel.SlotFinishedFunc( _slotSuccess, _slotOutputID );
		}
		// The slot panel is reset on every peer, owner or not.
		m_Owner.m_SlotPanel.ResetSlots();	// Reset Slots
	}
}

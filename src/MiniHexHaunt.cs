/*
 * Runs a scourge haunt on the overworld, which can be hidden, found, activated, sealed or
 * deactivated, with the state changes sent as Photon RPCs and reported to the haunt manager and
 * the scourge status HUD. Awake2 reads the haunt ID from the instantiation data, and
 * GetHauntDBEntry caches the matching haunt DB row that supplies art, enemy set, cooldown, diorama
 * override and kill function. Finding or activating the haunt stores the current progression
 * tier's enemy scale and locks every enemy in the haunt's set to that level; hiding or disabling
 * unlocks them. UpdateTurnMC counts the turns the haunt is active and ticks the ability cooldown,
 * syncing each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GridEditor;
using Random = UnityEngine.Random;


public class MiniHexHaunt : MiniHexInfo
{
	//******************** FIELDS ********************
	//---FTKSERIALIZE FIELDS---
	[FTKSerialize][HideInInspector]		public FTK_hauntStats.ID m_ID; //used in instantiation data
	[FTKSerialize]						public bool m_HauntSealed;
	[FTKSerialize]						public bool m_HauntActive;
	[FTKSerialize][ExplicitSync]		public int m_TurnsActiveFor;
	[FTKSerialize][ExplicitSync]		public int m_ScourgeTurnCoolDown;
	/// <summary>
	/// -1 means no scale is recorded; unlocking writes -1 back, and a deserialized visible haunt
	/// relocks its enemies with whatever value was saved here.
	/// </summary>
	[FTKSerialize]						public int m_EnemyScaleOnActivate			= -1;

	//---UNITY FIELDS---
	[HideInInspector]					public uiScourgeStatusEntry m_ThisScourgeEntry;
	[HideInInspector]					public GameObject m_HauntFX;

	//---PROPERTIES---
	/// <summary> Returns a cached reference to this MiniHex Haunt's entry in the haunt DB. </summary>
	private FTK_hauntStats cachedHauntDB { get; set; }

	//******************** METHODS ********************

	//---OVERRIDE METHODS---
	public override void Awake2()
	{
		base.Awake2();
		// m_ID must be set before anything calls GetHauntDBEntry, because that cache is filled on
		// its first call and never refreshed.
		m_ID = (FTK_hauntStats.ID)m_PhotonView.instantiationData[(int)InstantiationDataHaunt.HauntID];
		_instantiateArtAsset();
		// The dictionary is keyed by the entry's scourge, so a later haunt with the same scourge
		// replaces the earlier one.
		GameLogic.Instance.m_HauntManager.m_HauntDictionary[this.GetHauntDBEntry().m_Scourge] = this;
		//get the haunt particle system from the prefab and assign it to the object
		this.m_HauntFX = (GameObject)UnityEngine.Object.Instantiate(FTKHex.Instance.m_hauntFX, transform.position, Quaternion.Euler(-90, 0, 0));
		this.m_HauntFX.transform.parent = transform;
		// The effect starts off; Initialize shows it from m_HauntActive and ActivateHex turns it
		// on.
		this.m_HauntFX.gameObject.SetActive(false);
	}
	
	protected override void _instantiateArtAsset()
	{
		AttachGameObject((GameObject)UnityEngine.Object.Instantiate(GetHauntDBEntry().m_ArtAsset), false);
	}

	public override void Initialize()
	{
		base.Initialize();
		m_HauntFX.SetActive(m_HauntActive);
		ActiveFxToggle(!m_Deactivated, false);

		if (m_IsDeserializing)
		{
		}
		else
		{
			// A freshly spawned haunt is always hidden, while a deserialized one keeps its saved
			// m_Hidden.
			m_Hidden = true;
		}
		if (m_Hidden)
		{
			HidePoi();
		}
		else
		{
			// Only a deserialized haunt that was already found gets here, and it relocks its
			// enemies with the saved m_EnemyScaleOnActivate.
			ToggleLockScourgeAndMinionLevel(true);
		}

		//scourge status reporting. sure wish there was a better way to do this that wasn't super expensive/convoluted
		FTKUI.Instance.m_ScourgeStatusHud.UpdateScourgeStatus(this);
	}

	public override string GetIDString()
	{
		return m_ID.ToString();
	}

	public override string GetFoundInfoString()
	{
		return FTKHub.Localized<Google2u.TextInfo>("STR_HauntFoundInfo1");
	}

	public override MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues mpoidv = new MenuPOIDisplayValues(this);
		mpoidv.m_TitleColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;
		mpoidv.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Popup");
		mpoidv.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_HauntLore");
		return mpoidv;
	}

	protected override string GetDioramaCodeInternal(int _level)
	{
		if(!String.IsNullOrEmpty(GetHauntDBEntry().m_DioramaOverride))
		{
			return GetHauntDBEntry().m_DioramaOverride;
		}
		return base.GetDioramaCodeInternal(_level);
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile ret = new PoiProfile();

		ret.m_Title = this.GetPOIDisplayValue();
		ret.m_Effect = "<b>" + FTKHub.Localized<Google2u.TextMenu>("STR_WhenHauntActive") + "</b>" + "\r\n" + FTKHub.Localized<Google2u.TextInfo>("STR_" + this.GetIDString() + "Effect");
		ret.m_TitleColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;
		ret.m_EffectColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;

		ret.m_StateCleared = this.m_HauntSealed;
		ret.m_StateActive = this.m_HauntActive;
		// The difficulty level is shown only while the haunt is not sealed.
		ret.m_StateDifficulty = (!this.m_HauntSealed);
		ret.m_StateDifficultyValue = GetHauntDifficultyLevelDisplay();

		return ret;
	}

	public int GetHauntDifficultyLevelDisplay()
	{
		return FTK_enemyCombatDB.GetDB().GetEntry(GetHauntDBEntry().m_Scourge).GetEnemyLevelDisplay();
	}

	public void ActivateHaunt()
	{
		
		RPCAllSelf("ActivateHex");
	}

	#region PUNRPCS
	[PunRPC]
	public override void ActivateHex()
	{
		AudioManager.Instance.AudioEvent(GameLogic.Instance.m_HauntManager.m_ActivateSound);
		base.ActivateHex();
		// A hidden haunt is revealed through FindPoi, which records the scale and locks the
		// enemies itself, so both branches end with the enemies locked.
		if (m_Hidden)
		{
			this.FindPoi(true);
		}
		else
		{
			this.m_EnemyScaleOnActivate = GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTierDB().m_EnemyScaleLevel;
			ToggleLockScourgeAndMinionLevel(true);
		}
		this.m_HauntActive = true;
		this.m_HauntSealed = false;
		this.m_Deactivated = false;
		m_HauntFX.SetActive(true);
		m_HexLand.RevealNeighbor();
		GameLogic.Instance.m_HauntManager.ActivateHauntEvent(this);
	}
	#endregion

	public override void HidePoi()
	{
		base.HidePoi();
		ToggleLockScourgeAndMinionLevel(false);
	}

	public override void FindPoi(bool _FX = true, bool _reveal = false)
	{
		base.FindPoi(_FX, _reveal);
		this.m_EnemyScaleOnActivate = GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTierDB().m_EnemyScaleLevel;
		ToggleLockScourgeAndMinionLevel(true);
	}

	public override MiniHexDungeon.RoomInfo GetNonQuestEncounter(out FTK_enemySet.ID pEnemySetID, int pEncounterIndex, bool pMenuPortrait = false)
	{
		// Falls back to the haunt's own enemy set when the base class gives no room or a room with
		// no encounter objects.
		MiniHexDungeon.RoomInfo orig = base.GetNonQuestEncounter(out pEnemySetID, pEncounterIndex, pMenuPortrait);
		if (orig == null || orig.m_EncounterObjects.Count == 0)
		{
			try
			{
				pEnemySetID = GetHauntDBEntry().m_EnemySet;
				var ret = new MiniHexDungeon.RoomInfo(null, pEnemySetID);
				// For menu portraits every entry that is not a scourge is replaced by the None ID
				// name, so only the scourge is shown.
				if (pMenuPortrait)
				{
					for (int i = 0; i < ret.m_EncounterObjects.Count; ++i)
					{
						FTK_enemyCombat ec = FTK_enemyCombatDB.Get(FTK_enemyCombat.GetEnum(ret.m_EncounterObjects[i]));
						if (!ec.m_IsScourge)
						{
							ret.m_EncounterObjects[i] = GridEditor.FTK_enemyCombat.ID.None.ToString();
						}
					}
				}
				return ret;
			}
			catch (Exception e)
			{
				// On any failure the out ID is reset to None and null is returned, so callers must
				// handle a null room.
				pEnemySetID = FTK_enemySet.ID.None;
				Debug.LogError("Could not generate scourge enemy list: " + e.Message);
				return null;
			}
		}
		return orig;
	}

	#region PUNRPCS
	[PunRPC]
	public void DisableHaunt(bool _seal)
	{
		// The hex is deactivated whether or not it is sealed; sealing also sets the flag, flashes
		// the effect and fires the seal event.
		base.DeactivateHex();
		if (_seal)
		{
			this.m_HauntSealed = true;
			FlashPoiFx();
			GameLogic.Instance.m_HauntManager.SealHauntEvent(this);
		}
		// The kill function fires only when the haunt goes from active to inactive, and Unity's
		// SendMessage calls it on the haunt manager by name.
		if (this.m_HauntActive)
		{
			this.m_HauntActive = false;
			if (!String.IsNullOrEmpty(GetHauntDBEntry().m_KillFunction))
			{
				GameLogic.Instance.m_HauntManager.SendMessage(GetHauntDBEntry().m_KillFunction);
			}
		}
		this.m_TurnsActiveFor = 0;
		ActiveFxToggle(false, false);
		m_HauntFX.SetActive(false);
		ToggleLockScourgeAndMinionLevel(false);
		//scourge status reporting. sure wish there was a better way to do this that wasn't super expensive/convoluted
		FTKUI.Instance.m_ScourgeStatusHud.UpdateScourgeStatus(this);
	}

	public void HauntEngage(bool _doCoolDown, bool _broadcast = true)
	{
		if (_broadcast)
		{
			// With broadcast the RPC goes out by name; without it only the local copy resets its
			// cooldown and highlights the entry.
			RPCAllSelf("HauntEngageRPC", _doCoolDown);
		}
		else
		{
			HauntEngageRPC(_doCoolDown);
		}
	}

	[PunRPC]
	public void HauntEngageRPC(bool _doCoolDown)
	{
		// When _doCoolDown is set, engaging restarts the cooldown at the DB value. UpdateTurnMC
		// counts it down by one each turn, never below zero.
		if (_doCoolDown)
		{
			// For example, with a DB cooldown of 3, three calls to UpdateTurnMC take it 3 to 2 to
			// 1 to 0, and IsScourgeCooledDown then returns true.
			m_ScourgeTurnCoolDown = GetHauntDBEntry().m_AbilityTurnCoolDown;
		}
		m_ThisScourgeEntry.HighlightEntry();
		AudioManager.Instance.AudioEvent("Play_sfx_gui_sourage_ability");
	}
	#endregion

	private void ToggleLockScourgeAndMinionLevel(bool _lock)
	{
		//lock all enemies in the haunt so their level does not change
		FTK_enemyCombat.ID[] ids = FTK_enemySetDB.Get(GetHauntDBEntry().m_EnemySet).GetEnemySet();
		// With an empty enemy set nothing is locked or unlocked, and m_EnemyScaleOnActivate is not
		// reset to -1.
		foreach (FTK_enemyCombat.ID id in ids)
		{
			FTK_enemyCombat ec = FTK_enemyCombatDB.Get(id);
			if (_lock)
			{
				ec.SetLockedLevel(m_EnemyScaleOnActivate);
			}
			else
			{
				ec.ResetLockedLevel();
				m_EnemyScaleOnActivate = -1;
			}
		}
	}

	public override bool ShowLocationMenu()
	{
		// In demo mode Haunt06 never shows a location menu.
		if (this.m_ID == FTK_hauntStats.ID.Haunt06 && GameCheat.Instance.m_DemoMode)
		{
			return false;
		}
		return !this.m_HauntSealed;
	}

	public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		if (this.m_HauntSealed)
		{
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, new OnlineText(new OnlineText.Data("STR_GameAlert10", false, OnlineText.Data.LocTable.TextMisc), new OnlineText.Data(OnlineText.Data.Type.POIDisplay, m_HexLand.GetHexLandID(), true, OnlineText.Data.LocTable.TextMisc), OnlineText.FormatType.Format), 0f);
		}
		else
		{
			base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
		}
	}

	public override void OnPlayerEnter(CharacterOverworld _cow)
	{
		base.OnPlayerEnter(_cow);
		if (m_Hidden)
		{
			FindPoi(true);
		}
	}

	public override bool OnFightCheck(CharacterOverworld _cow, bool _isStartTurn)
	{
		// A sealed haunt still gives a fight when an encounter quest is attached to it.
		return !this.m_HauntSealed || HasEncounterQuest();
	}

	public override bool ShowInRange()
	{
		return !this.m_HauntSealed || HasEncounterQuest();
	}

	//not syned at the moment because scourge level from avarage
	public bool DisplayHauntWarning(CharacterOverworld _source)
	{
		//calc party avg
		float avgLevel = 0;
		// The average covers the players loaded for a fight; for example, levels 2, 3 and 4
		// average 3, so the warning shows when the haunt's display level is above 3.
		List<FTKPlayerID> fidList = GetLoadPartyPlayers(_source, GameFlow.CombatType.Fight);
		foreach (FTKPlayerID fid in fidList)
		{
			CharacterOverworld ch = FTKHub.Instance.GetCharacterOverworldByFID(fid);
			avgLevel += ch.m_CharacterStats.m_PlayerLevel;
		}
		avgLevel /= fidList.Count;

		return FTKUtil.RoundToInt(avgLevel) < GetHauntDifficultyLevelDisplay();
	}

	public override void OnShowLocationMenu(CharacterOverworld _cow)
	{
		if (!this.m_HauntSealed)
		{
			DrawInRange(true, false, false);
		}
	}
	 
	/// <summary>
	/// Returns a cached reference to this MiniHex Haunt's entry in the haunt DB.
	/// </summary>
	public FTK_hauntStats GetHauntDBEntry()
	{
		if (cachedHauntDB == null)
		{
			// The lookup runs once per instance; later calls return the stored entry even if m_ID
			// changes.
			cachedHauntDB = FTK_hauntStatsDB.GetDB().GetEntry(m_ID);
		}
		return cachedHauntDB;
	}

	#region ************************** Ticking Feature stuff **************************************
	public override void UpdateTurnMC(bool _isNewRound)
	{
		base.UpdateTurnMC(_isNewRound);
		// Each turn the haunt stays active adds one, and each change is synced by field name
		// because both counters are ExplicitSync.
		if (m_HauntActive)
		{
			m_TurnsActiveFor++;
			SyncMember("m_TurnsActiveFor");
	}
		// The cooldown stops at zero, so a haunt that is not engaged stays cooled down.
		if (m_ScourgeTurnCoolDown > 0)
		{
			m_ScourgeTurnCoolDown--;
			SyncMember("m_ScourgeTurnCoolDown");
		}
	}
	#endregion

	public bool IsScourgeCooledDown()
	{
		return m_ScourgeTurnCoolDown == 0;
	}

	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);
		switch (_entry.m_MethodInfo.Name)
		{
			case "OnFight":
				// When peeking at the hex, the fight button is shown but disabled.
				if (_isPeep)
				{
					_entry.DisableButton();
				}
				break;
		}
	}

	//******************** ENUMS ********************
	public enum InstantiationDataHaunt
	{
		/// <summary>
		/// Awake2 reads only this index of the instantiation data and casts it to the haunt ID;
		/// COUNT is one past it.
		/// </summary>
		HauntID		= 3,
		COUNT		= 4
	}
}

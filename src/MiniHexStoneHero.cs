/*
 * Runs a stone hero statue point of interest on the map. Each client sets it up from Photon
 * instantiation data, tints its mesh by statue type and builds menu and profile texts. Paying
 * tribute sends an RPC that deactivates the statue and hands out rewards by type. Each client
 * applies the rewards only to characters it owns. A persistent tribute counter also unlocks lore
 * when it reaches the lore item's threshold.
 */
using System;
using System.Collections.Generic;
using FTK;
using GridEditor;
using UnityEngine;

public class MiniHexStoneHero : MiniHexInfo
{
	public override void Awake2()
	{
		base.Awake2();
		// Indexes 3 and 4 match InstantiationDataStoneHero. Both fields must be set before
		// _instantiateArtAsset, which reads m_ID through GetDBEntry and applies m_StoneHeroType.
		this.m_ID = (FTK_stoneHero.ID)this.m_PhotonView.instantiationData[3];
		this.m_StoneHeroType = (MiniHexStoneHero.StoneHeroType)this.m_PhotonView.instantiationData[4];
		this._instantiateArtAsset();
	}

	protected override void _instantiateArtAsset()
	{
		this.AttachGameObject(UnityEngine.Object.Instantiate<GameObject>(this.GetDBEntry().m_ArtAsset), false, 0f);
		this.SetStoneHeroType(this.m_StoneHeroType);
	}

	public override void Initialize()
	{
		base.Initialize();
		// On a fresh spawn the hidden flag comes from the game definition. When deserializing, the
		// saved m_Hidden stays as it is.
		if (!this.m_IsDeserializing)
		{
			this.m_Hidden = GameLogic.Instance.GetGameDef().m_HideStoneHeroes;
		}
		if (this.m_Hidden)
		{
			this.HidePoi();
		}
		// A statue that was already tributed comes back with its effects off and the hex
		// deactivated.
		if (this.m_Deactivated)
		{
			this.ActiveFxToggle(false, false);
			this.DeactivateHex();
			return;
		}
		this.ActiveFxToggle(true, false);
	}

	public void SetStoneHeroType(MiniHexStoneHero.StoneHeroType _type)
	{
		MeshRenderer meshRenderer = base.GetComponentInChildren<MeshRenderer>();
		// Every material slot is replaced with the single material for this type. The array must
		// be assigned back to the renderer for the change to show. Only the first MeshRenderer
		// found among the children is changed.
		Material[] materials = (Material[])meshRenderer.materials.Clone();
		for (int i = 0; i < materials.Length; i++)
		{
			materials[i] = FTKHex.Instance.m_StoneHeroMaterials[_type];
		}
		meshRenderer.materials = materials;
	}

	public override void DeactivateHex()
	{
		// Besides turning off the active effects, this flashes the POI effect, which also happens
		// when Initialize restores a deactivated statue.
		base.DeactivateHex();
		this.ActiveFxToggle(false, false);
		this.FlashPoiFx();
	}

	public void CheatResetStoneHero()
	{
		this.ActivateHex();
		this.ActiveFxToggle(true, false);
	}

	public override bool ShowLocationMenu()
	{
		return !this.m_Deactivated;
	}

	public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		bool isTributed = false;
		OnlineText msg = null;
		// For a statue that was already tributed, only the global message is shown and the base
		// menu is skipped.
		if (this.m_Deactivated)
		{
			isTributed = true;
			msg = new OnlineText(new OnlineText.Data("STR_HeroIsTributed", false, OnlineText.Data.LocTable.TextMisc), OnlineText.FormatType.None, 0);
		}
		if (isTributed)
		{
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, new object[]
			{
				msg,
				0f
			});
			return;
		}
		base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
	}

	public override string GetFoundInfoString()
	{
		return FTKHub.Localized<Google2u.TextInfo>("STR_StoneHeroFoundInfo1");
	}

	public override MiniHexInfo.MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MiniHexInfo.MenuPOIDisplayValues menuPOIDisplayValues = new MiniHexInfo.MenuPOIDisplayValues(this);
		menuPOIDisplayValues.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_" + this.GetIDString() + "Popup");
		menuPOIDisplayValues.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_StoneHeroLore");
		return menuPOIDisplayValues;
	}

	public override MiniHexInfo.PoiProfile GetPOIProfile()
	{
		// Shows the gold "pay tribute" line plus the reward list while the statue is active, and
		// the tributed text once it is deactivated.
		return new MiniHexInfo.PoiProfile
		{
			m_Title = this.GetPOIDisplayValue(),
			m_Effect = ((!this.m_Deactivated) ? (FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_Gold, true, FTKHub.Localized<Google2u.TextMenu>("STR_PayTributeToReceive")) + "\r\n" + MiniHexStoneHero.GetTributeRewardString(this.m_StoneHeroType, this.m_HexLand.m_HexInfo.m_Realm, this.m_HexLand.m_HexInfo.m_StageIndex)) : FTKHub.Localized<Google2u.TextMisc>("STR_HeroIsTributed")),
			m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod],
			m_StateCleared = this.m_Deactivated
		};
	}

	/// <summary>
	/// Lists the rewards in the same way TributeStoneHero grants them. Every type gets full focus
	/// and the High-tier XP for the hex's realm and stage. Bronze adds Mid-tier party XP, Silver
	/// adds +3 party max HP and Gold adds +1 party max focus. For example, Silver gives three lines
	/// joined by CRLF, with no trailing break.
	/// </summary>
	public static string GetTributeRewardString(MiniHexStoneHero.StoneHeroType _type, FTK_realm.ID _realm, int _stageIndex)
	{
		GameDefinition gameDef = GameLogic.Instance.GetGameDef();
		List<string> list = new List<string>();
		list.Add(FTKHub.Localized<Google2u.TextMenu>("STR_FullFocus"));
		list.Add(string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudXpGain"), MiniHexStoneHero.GetStatueXP(gameDef, _realm, _stageIndex, MiniHexStoneHero.m_TributeXp)));
		bool addPartyXp = false;
		bool addPartyMaxHP = false;
		bool addPartyMaxFocus = false;
		switch (_type)
		{
		// The default branch covers Regular, Gold and COUNT. Only Gold sets a party bonus here.
		default:
			if (_type == MiniHexStoneHero.StoneHeroType.StoneHeroGold)
			{
				addPartyMaxFocus = true;
			}
			break;
		case MiniHexStoneHero.StoneHeroType.StoneHeroBronze:
			addPartyXp = true;
			break;
		case MiniHexStoneHero.StoneHeroType.StoneHeroSilver:
			addPartyMaxHP = true;
			break;
		}
		if (addPartyXp)
		{
			list.Add(string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_PlusPartyXp"), MiniHexStoneHero.GetStatueXP(gameDef, _realm, _stageIndex, MiniHexStoneHero.m_PartyXp)));
		}
		if (addPartyMaxHP)
		{
			list.Add(string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_PlusPartyMaxHealth"), MiniHexStoneHero.m_PartyMaxHP));
		}
		if (addPartyMaxFocus)
		{
			list.Add(string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_PlusPartyMaxFocus"), MiniHexStoneHero.m_PartyMaxFocus));
		}
		string result = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			if (i < list.Count - 1)
			{
				result = result + list[i] + "\r\n";
			}
			else
			{
				result += list[i];
			}
		}
		return result;
	}

	public override string GetPOIDisplayValue()
	{
		return FTKHub.Localized<Google2u.TextLore>("STR_" + this.m_StoneHeroType + "Display");
	}

	public FTK_stoneHero GetDBEntry()
	{
		return FTK_stoneHeroDB.GetDB().GetEntry(this.m_ID);
	}

	public override string GetIDString()
	{
		return this.m_ID.ToString();
	}

	public void OnPayTribute(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay.Instance.HideTemporarily();
		FTK_talkingHead.ID portraitID = FTK_talkingHead.GetEnum(this.GetIDString());
		// The RPC carries the payer's player ID so that every receiving client can find the
		// character. The portrait message's ContinueFSM calls PayTributeFinished, which closes the
		// location menu.
		base.RPCAllSelf("OnTributeStoneHero", new object[]
		{
			_cow.m_FTKPlayerID
		});
		MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(new Action(this.PayTributeFinished), ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.GeneralPortraitMsg, new object[]
		{
			new OnlineText(new OnlineText.Data(TextMisc.STR_StoneHeroTribute, false, OnlineText.Data.LocTable.TextMisc), new OnlineText.Data(OnlineText.Data.Type.CharacterNameGained, _cow.m_FTKPlayerID, false, OnlineText.Data.LocTable.TextMisc), new OnlineText.Data(OnlineText.Data.Type.TributeStoneHero, this.m_HexLand.GetHexLandID(), false, OnlineText.Data.LocTable.TextMisc), OnlineText.FormatType.PortraitMessageObjective),
			portraitID,
			string.Empty
		});
	}

	[PunRPC]
	public void OnTributeStoneHero(FTKPlayerID _tributed)
	{
		this.DeactivateHex();
		MiniHexStoneHero.TributeStoneHero(GameLogic.Instance.GetGameDef(), FTKHub.Instance.GetCharacterOverworldByFID(_tributed), this.m_StoneHeroType);
	}

	public void PayTributeFinished()
	{
		uiLocationMenuDisplay.Instance.StartShutdown(null);
	}

	public void OnReadInscription(CharacterOverworld _cow)
	{
		UnityEngine.Debug.Log("OnReadInscription");
	}

	/// <summary>
	/// XP is looked up from the stage capped for this realm and stage index, at the given reward
	/// tier.
	/// </summary>
	private static int GetStatueXP(GameDefinition _gameDef, FTK_realm.ID _realm, int _stageIndex, GameStage.GenericRewardTier _xp)
	{
		return _gameDef.GetCappedStage(_realm, _stageIndex).GetXpReward(_xp, FTK_progressionTier.ID.None);
	}

	/// <summary>
	/// Runs on each client that receives the RPC. The payer's own rewards are applied only where
	/// _cow.IsOwner. Party bonuses go only to the other characters whose PhotonView is local, so
	/// every character is rewarded exactly once across clients.
	/// </summary>
	public static void TributeStoneHero(GameDefinition _gameDef, CharacterOverworld _cow, MiniHexStoneHero.StoneHeroType _type)
	{
		bool rewardSelf = false;
		bool partyXp = false;
		bool partyMaxHP = false;
		bool partyMaxFocus = false;
		// Regular sets no lore threshold and stays at -1. The other types read their threshold
		// from the matching lore item's statistic.
		int loreTributeCount = -1;
		FTK_realm.ID realm = _cow.m_HexLand.m_HexInfo.m_Realm;
		int stageIndex = _cow.m_HexLand.m_HexInfo.m_StageIndex;
		switch (_type)
		{
		case MiniHexStoneHero.StoneHeroType.StoneHeroRegular:
			rewardSelf = true;
			break;
		case MiniHexStoneHero.StoneHeroType.StoneHeroBronze:
			loreTributeCount = FTK_loreItemDB.GetDB().GetEntry(FTK_loreItem.ID.StoneHeroBronze).GetStatistic().m_StatValue;
			rewardSelf = true;
			partyXp = true;
			break;
		case MiniHexStoneHero.StoneHeroType.StoneHeroSilver:
			loreTributeCount = FTK_loreItemDB.GetDB().GetEntry(FTK_loreItem.ID.StoneHeroSilver).GetStatistic().m_StatValue;
			rewardSelf = true;
			partyMaxHP = true;
			break;
		case MiniHexStoneHero.StoneHeroType.StoneHeroGold:
			loreTributeCount = FTK_loreItemDB.GetDB().GetEntry(FTK_loreItem.ID.StoneHeroGold).GetStatistic().m_StatValue;
			rewardSelf = true;
			partyMaxFocus = true;
			break;
		}
		// Fires only when this tribute brings the counter exactly to the threshold. For example,
		// with a threshold of 5 and a stored count of 4, 4 + 1 == 5 sets new lore, and the count
		// is then saved as 5. The counter goes up for every type, including Regular.
		if (loreTributeCount == MiniHexStoneHero.GetStoneHeroTributeCount() + 1)
		{
			GameLogic.Instance.SetNewLore();
		}
		MiniHexStoneHero.SetStoneHeroTributeCount(MiniHexStoneHero.GetStoneHeroTributeCount() + 1);
		if (rewardSelf && _cow.IsOwner)
		{
			_cow.m_CharacterStats.UpdateFocusPoints(_cow.m_CharacterStats.MaxFocus, true);
			// With Bronze the payer gets the High-tier tribute XP plus the Mid-tier party XP,
			// added together in one update.
			int xp = MiniHexStoneHero.GetStatueXP(_gameDef, realm, stageIndex, MiniHexStoneHero.m_TributeXp);
			if (partyXp)
			{
				xp += MiniHexStoneHero.GetStatueXP(_gameDef, realm, stageIndex, MiniHexStoneHero.m_PartyXp);
			}
			_cow.m_CharacterStats.UpdateXP(xp, true, true);
			if (partyMaxHP)
			{
				_cow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxHP, MiniHexStoneHero.m_PartyMaxHP);
			}
			if (partyMaxFocus)
			{
				_cow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxFocus, MiniHexStoneHero.m_PartyMaxFocus);
			}
			if (_cow.IsInDungeon())
			{
				_cow.m_CurrentDummy.PlayCharacterAbilityEvent(FTK_characterSkill.ID.None);
			}
		}
		if (partyXp || partyMaxHP || partyMaxFocus)
		{
			foreach (CharacterOverworld characterOverworld in FTKHub.Instance.m_CharacterOverworlds)
			{
				if (characterOverworld.m_PhotonView.isMine && _cow != characterOverworld)
				{
					// Characters waiting to respawn get none of the party bonuses.
					if (!characterOverworld.m_WaitForRespawn)
					{
						bool playAbilityEvent = true;
						if (partyXp)
						{
							int memberXp = MiniHexStoneHero.GetStatueXP(_gameDef, realm, stageIndex, MiniHexStoneHero.m_PartyXp);
							// The check uses the XP still needed before the gain. If this gain
							// reaches the next level, the ability event is skipped.
							if (memberXp >= characterOverworld.m_CharacterStats.GetXpTillNextPlayerLevel())
							{
								playAbilityEvent = false;
							}
							characterOverworld.m_CharacterStats.UpdateXP(memberXp, true, true);
						}
						if (partyMaxHP)
						{
							characterOverworld.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxHP, MiniHexStoneHero.m_PartyMaxHP);
						}
						if (partyMaxFocus)
						{
							characterOverworld.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxFocus, MiniHexStoneHero.m_PartyMaxFocus);
						}
						if (playAbilityEvent)
						{
							if (characterOverworld.IsInDungeon())
							{
								characterOverworld.m_CurrentDummy.PlayCharacterAbilityEvent(FTK_characterSkill.ID.None);
							}
							else
							{
								characterOverworld.PlayCharacterAbilityEvent(FTK_characterSkill.ID.None);
							}
						}
					}
				}
			}
		}
		StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_HERO_STATUES_TRIBUTED, 1);
	}

	public static void SetStoneHeroTributeCount(int _value)
	{
		LorePersistence.Instance.SaveCounter(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES, _value);
	}

	public static int GetStoneHeroTributeCount()
	{
		return LorePersistence.Instance.GetCounterValue(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES);
	}

	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);
		// Only the pay-tribute entry is changed: it is disabled while the menu is only being
		// peeked at. Other entries keep what the base set.
		if (_entry.m_MethodInfo.Name != null)
		{
			if (!(_entry.m_MethodInfo.Name == "OnPayTribute")) {
				return;
			}
			if (_isPeep)
			{
				_entry.DisableButton();
			}
		}
	}

	[FTKSerialize, HideInInspector]
	public FTK_stoneHero.ID m_ID;

	[FTKSerialize, HideInInspector]
	public MiniHexStoneHero.StoneHeroType m_StoneHeroType;

	/// <summary>
	/// Party bonus values used both in the reward text and in TributeStoneHero. The XP tiers are
	/// High for the payer and Mid for party XP.
	/// </summary>
	private static int m_PartyMaxHP = 3;

	private static int m_PartyMaxFocus = 1;

	private static GameStage.GenericRewardTier m_TributeXp = GameStage.GenericRewardTier.High;

	private static GameStage.GenericRewardTier m_PartyXp = GameStage.GenericRewardTier.Mid;

	/// <summary>
	/// Positions of the stone-hero values in the Photon instantiation data. Indexes below 3 are
	/// read by the base class.
	/// </summary>
	public enum InstantiationDataStoneHero
	{
		StoneHeroID = 3,
		StoneHeroType,
		COUNT
	}

	/// <summary>
	/// The underlying ints are what travel in the instantiation data and key FTKHex's material
	/// table, so reordering these members changes how existing values are read.
	/// </summary>
	public enum StoneHeroType
	{
		StoneHeroRegular,
		StoneHeroGold,
		StoneHeroBronze,
		StoneHeroSilver,
		COUNT
	}
}

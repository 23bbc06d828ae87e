/*
 * Presents a dungeon chest whose true type, which may be a mimic, is fixed by InitializeChest
 * alongside its skin. DisplayStaticMessage names it by the type it is shown as. An unidentified
 * mimic gets the same name as a real chest, and only identified mimics are named as mimics. Open
 * plays a timed unlock-and-open animation before calling the session's finish event. IdentifyChest
 * reveals the true type with effects and a message, and then the master client advances the vote
 * FSM.
 */
using System.Collections;
using GridEditor;
using UnityEngine;

public class EncounterChest : EncounterProps
{
	private Animator m_Animator;

	public GameObject m_LockArtAsset;

	public GameObject m_FxNotAMimic;

	public GameObject m_FxIsAMimic;

	/// <summary>
	/// Real type set at initialization and used only by the identify sequence. The type passed to
	/// DisplayStaticMessage may differ from it.
	/// </summary>
	private MiniHexDungeon.EncounterType _trueChestType;

	private FTK_treasureChestSkins.ID _skindID;

	/// <summary>
	/// Hides both reveal effects, so a re-enabled chest starts unrevealed.
	/// </summary>
	public void OnEnable()
	{
		if ((bool)m_FxNotAMimic)
		{
			m_FxNotAMimic.SetActive(false);
		}
		if ((bool)m_FxIsAMimic)
		{
			m_FxIsAMimic.SetActive(false);
		}
	}

	/// <summary>
	/// Must run before Open, because the open sequence uses the animator fetched here.
	/// </summary>
	public void InitializeChest(FTK_treasureChestSkins.ID _skinID, MiniHexDungeon.EncounterType _type)
	{
		_skindID = _skinID;
		_trueChestType = _type;
		m_Animator = GetComponent<Animator>();
		if (m_Animator == null)
		{
			Debug.LogError("Chest not setup properly");
		}
	}

	public override void Open(ISessionEvent _event)
	{
		this.StartCoroutine(_openChestSequence(_event));
	}

	public override void DisplayStaticMessage(MiniHexDungeon.EncounterType _displayAsType, bool _identified)
	{
		if (_identified)
		{
			switch (_displayAsType)
			{
			case MiniHexDungeon.EncounterType.LockedChestMimic:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<Google2u.TextMisc>("STR_dungeonLockedMimicChest"), string.Empty);
				break;
			case MiniHexDungeon.EncounterType.UnlockedChestMimic:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<Google2u.TextMisc>("STR_dungeonMimicChest"), string.Empty);
				break;
			case MiniHexDungeon.EncounterType.UnlockedChest:
			case MiniHexDungeon.EncounterType.RoyalChest:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<Google2u.TextMisc>(FTK_treasureChestSkinsDB.Get(_skindID).m_DisplayName), string.Empty);
				break;
			case MiniHexDungeon.EncounterType.LockedChest:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<Google2u.TextMisc>(FTK_treasureChestSkinsDB.Get(_skindID).m_DisplayNameLocked), string.Empty);
				break;
			}
			return;
		}
		// Unidentified chests never reveal a mimic: mimic types get the same locked or unlocked
		// skin names as real chests.
		switch (_displayAsType)
		{
		case MiniHexDungeon.EncounterType.LockedChest:
		case MiniHexDungeon.EncounterType.LockedChestMimic:
			uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<Google2u.TextMisc>(FTK_treasureChestSkinsDB.Get(_skindID).m_DisplayNameLocked), string.Empty);
			break;
		case MiniHexDungeon.EncounterType.UnlockedChest:
		case MiniHexDungeon.EncounterType.UnlockedChestMimic:
		case MiniHexDungeon.EncounterType.RoyalChest:
			uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<Google2u.TextMisc>(FTK_treasureChestSkinsDB.Get(_skindID).m_DisplayName), string.Empty);
			break;
		}
	}

	/// <summary>
	/// The lock art shows for 0.5s and then the Open trigger fires. After 0.75s more (1.25s total)
	/// the opened-chest statistic is counted and the finish event is called.
	/// </summary>
	private IEnumerator _openChestSequence(ISessionEvent _finishEvent)
	{
		uiStaticMessageHud.Instance.DisableStaticMessage();
		SetLockArtAsset(true);
		yield return new WaitForSeconds(0.5f);
		SetLockArtAsset(false);
		m_Animator.SetTrigger("Open");
		AudioManager.Instance.AudioEvent("Play_sfx_dungeon_tresure_unlock", null);
		yield return new WaitForSeconds(0.75f);
		StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_TREASURE_CHESTS_OPENED, 1);
		_finishEvent.Call();
	}

	private void SetLockArtAsset(bool _value)
	{
		if ((bool)m_LockArtAsset)
		{
			m_LockArtAsset.SetActive(_value);
		}
	}

	public void IdentifyChest()
	{
		StartCoroutine(IdentifyChestSequence());
	}

	/// <summary>
	/// Real chests show their effect at once. Mimics wait an extra 1.5s, so the full sequence takes
	/// about 3s for a mimic and 1.5s for a real chest. Other types log an error but still get the
	/// message and delay.
	/// </summary>
	private IEnumerator IdentifyChestSequence()
	{
		switch (_trueChestType)
		{
		case MiniHexDungeon.EncounterType.UnlockedChest:
		case MiniHexDungeon.EncounterType.LockedChest:
			m_FxNotAMimic.SetActive(true);
			AudioManager.Instance.AudioEvent("Play_abi_treasure_rev_success", null);
			break;
		case MiniHexDungeon.EncounterType.LockedChestMimic:
			m_FxIsAMimic.SetActive(true);
			AudioManager.Instance.AudioEvent("Play_abi_treasure_rev_fail", null);
			yield return new WaitForSeconds(1.5f);
			break;
		case MiniHexDungeon.EncounterType.UnlockedChestMimic:
			m_FxIsAMimic.SetActive(true);
			AudioManager.Instance.AudioEvent("Play_abi_treasure_rev_fail", null);
			yield return new WaitForSeconds(1.5f);
			break;
		default:
			Debug.LogError("IdentifyChestSequence Error");
			break;
		}
		DisplayStaticMessage(_trueChestType, true);
		yield return new WaitForSeconds(1.5f);
		// Only the master client sends identifyChestComplete, so the FSM gets it once.
		if (EncounterSessionMC.Instance.IsMasterClient)
		{
			EncounterSessionMC.Instance.m_VoteFSM.SendEvent("identifyChestComplete");
		}
	}
}

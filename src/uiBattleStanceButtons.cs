/*
 * Initialize decides for each button whether it shows and whether it can be used, and pairs
 * proficiency buttons, in list order, with the weapon's proficiency IDs in m_ProfButtons. Each
 * Engage method turns the buttons off before passing the turn to the slot system, the choice menu
 * or an RPC; BattleButtonsOff also releases input focus. Hovering a button fills m_ActionInfo and
 * m_CombatActionProfile.m_Slots, and that slot count limits how much focus FocusSlot may spend.
 * The current combat hero and dummy are read anew on every access.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// The combat actions of the hero whose turn it is: attack, the weapon's proficiencies, flee,
// taunt, reload, party heal, weapon change and revive. A right click spends focus on the action.
public class uiBattleStanceButtons : FTKInputFocus, IFocusSlotCallBack
{
	public class CombatActionProfile
	{
		/// <summary>
		/// Slot count of the hovered action; FocusSlot stops spending focus once SpentFocus reaches
		/// it, and a value of 0 blocks focus entirely.
		/// </summary>
		public int m_Slots;
	}

	public List<uiBattleButton> m_Buttons;
	public Text m_ActionInfo;

	[NonSerialized]
	public bool m_Initialized;
	[NonSerialized]
	public CombatActionProfile m_CombatActionProfile = new CombatActionProfile();

	private Dictionary<uiBattleButton, FTK_proficiencyTable.ID> m_ProfButtons = new Dictionary<uiBattleButton, FTK_proficiencyTable.ID>();
	private uiBattleButton m_SelectedButton;
	/// <summary>
	/// Set when a focus animation is interrupted, so the next finish callback skips charging the
	/// point.
	/// </summary>
	private bool m_FocusInterrupt;

	public CharacterOverworld CombatCow
	{
		get { return GameLogic.Instance.GetCurrentCombatCOW(); }
	}

	private CharacterDummy CombatDummy
	{
		get { return CombatCow.m_CurrentDummy; }
	}

	// Each button shows only where the hero can take that action; a gun without ammo only reloads.
	public void Initialize(bool _hidden)
	{
		CharacterOverworld cow = CombatCow;
		Weapon weapon = CombatDummy.m_EventListener.m_Weapon;
		List<FTK_proficiencyTable.ID> profs = weapon.GetProficiencyIDs();
		// A weapon with zero capacity uses no ammo and always counts as loaded; otherwise at least
		// one round must remain.
		bool loaded = weapon.m_AmmoCapacity == 0 || CombatDummy.m_CurrentAmmo > 0;
		int profIndex = 0;
		m_ProfButtons.Clear();
		foreach (uiBattleButton button in m_Buttons)
		{
			bool show = true;
			bool canUse = true;
			switch (button.m_ButtonType)
			{
			case uiBattleButton.BattleButtonType.flee:
				canUse = EncounterSession.Instance.CanPlayerFlee(cow);
				break;
			case uiBattleButton.BattleButtonType.shieldtaunt:
				show = cow.CanTaunt();
				break;
			case uiBattleButton.BattleButtonType.attack:
				show = !FTK_weaponStats2DB.GetDB().GetEntry(cow.m_WeaponID).m_NoRegularAttack;
				canUse = loaded;
				break;
			case uiBattleButton.BattleButtonType.proficiency:
				// Proficiency buttons take IDs in list order; with two proficiencies, for example,
				// the third proficiency button is hidden.
				show = profIndex < profs.Count;
				if (show)
				{
					// Hidden proficiency buttons get no entry in m_ProfButtons.
					m_ProfButtons[button] = profs[profIndex++];
				}
				canUse = loaded;
				break;
			case uiBattleButton.BattleButtonType.equipweapon:
				show = cow.m_CharacterStats.GetEquipWeaponCombatChoices().Count > 0;
				break;
			case uiBattleButton.BattleButtonType.partyheal:
				show = cow.m_CharacterStats.m_CharacterSkills.m_PartyHeal;
				break;
			case uiBattleButton.BattleButtonType.reload:
				show = weapon.m_AmmoCapacity > 0;
				// Reload can be used only below full capacity: 3 of 6 rounds allows it, 6 of 6
				// does not.
				canUse = CombatDummy.m_CurrentAmmo < weapon.m_AmmoCapacity;
				break;
			case uiBattleButton.BattleButtonType.revive:
				show = false;
				// Shows if any player dummy is dead; with no dummies at all, it stays hidden.
				foreach (CharacterDummy dummy in EncounterSession.Instance.m_PlayerDummies.Values)
				{
					show |= !dummy.m_IsAlive;
				}
				break;
			}
			button.gameObject.SetActive(show);
			button.SetCanUse(canUse);
		}
		m_SelectedButton = null;
		m_ActionInfo.text = string.Empty;
		m_Initialized = true;
		// The state is rebuilt even when hidden, so Unhide can later show a ready set of buttons.
		gameObject.SetActive(!_hidden);
		m_InputMode = FTKInput.InputMode.InCombatUI;
		UpdateSelectables();
		FTKInput.Instance.SetFocus(this);
	}

	public void BattleButtonsOff(bool state)
	{
		m_Initialized = false;
		m_SelectedButton = null;
		gameObject.SetActive(false);
		FTKInput.Instance.LostFocus(this);
	}

	// While an item card covers the combat.
	public void Hide()
	{
		// Unlike BattleButtonsOff, this keeps m_Initialized, the selection and the input focus.
		gameObject.SetActive(false);
	}

	public void Unhide()
	{
		gameObject.SetActive(true);
	}

	public void Attack()
	{
		EngageAttack(FTK_proficiencyTable.ID.None);
	}

	public void AttackProficiency(uiBattleButton _button)
	{
		EngageAttack(m_ProfButtons[_button]);
	}

	private void EngageAttack(FTK_proficiencyTable.ID _prof)
	{
		CharacterDummy.TargetType targetType;
		bool isFriendly;
		// With no proficiency, the attack uses TargetType.None and is not friendly.
		GetTargetInfo(_prof, out targetType, out isFriendly);
		CharacterDummy dummy = CombatDummy;
		BattleButtonsOff(false);
		// Keeps the current victim but applies the chosen proficiency's target type and
		// friendliness.
		dummy.RPCAllSelf("SetEnemyDummy", dummy.m_CurrentVictimID, targetType, isFriendly);
		FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(CombatCow, true, _prof);
	}

	public void EngageFlee()
	{
		BattleButtonsOff(false);
		FTKUI.Instance.m_PlayerSlots.ComputeFleeSlotResults(CombatCow, true);
	}

	public void EngageShieldTaunt()
	{
		BattleButtonsOff(false);
		FTKUI.Instance.m_PlayerSlots.ComputeShieldTauntSlotResults(CombatCow, true);
	}

	// The choice menu equips the weapon, which takes the hero's turn; its cancel brings these
	// buttons back.
	public void EngageEquipWeapon()
	{
		// Captured now so the callbacks act on this dummy even if the current combat hero changes
		// before they run.
		CharacterDummy dummy = CombatDummy;
		BattleButtonsOff(false);
		FTKUI.Instance.m_ChooseRewardMenu.InitializeEquipWeaponCombat(CombatCow, new ContinueFSM(_v => uiChooseRewardMenu.AcceptChooseReward(_v, new ContinueFSM(() => FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(dummy, false, false, false)))));
	}

	// The heal takes the hero's turn.
	public void EngagePartyHeal()
	{
		CharacterDummy dummy = CombatDummy;
		BattleButtonsOff(false);
		CombatCow.RPCAllSelf("PartyHeal");
		FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(dummy, false, false, false);
	}

	public void EngageReload()
	{
		CharacterDummy dummy = CombatDummy;
		BattleButtonsOff(false);
		FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(dummy, true, false, true);
		// Set after the slot bypass and before StartEngageAttack, which then runs the reload
		// against the current enemy.
		dummy.m_SpecialAttack = CharacterDummy.SpecialAttack.WeaponReload;
		DamageCalculator.StartEngageAttack(dummy, EncounterSession.Instance.GetCurrentEnemy(), 1f, 0, FTK_proficiencyTable.ID.None, false, SlotControl.AttackCheatType.None);
	}

	// Reviving takes the hero's turn; the menu's cancel brings these buttons back.
	public void EngageCombatRevive()
	{
		CharacterDummy dummy = CombatDummy;
		BattleButtonsOff(false);
		FTKUI.Instance.m_ChooseRewardMenu.InitializeCombatRevive(CombatCow, new ContinueFSM(() => FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(dummy, false, false, false)));
	}

	public void SelectEnemyDummy(FTKPlayerID _victim, FTK_itembase.ID _item)
	{
		CombatDummy.RPCAllSelf("SetEnemyDummy", _victim, CharacterDummy.TargetType.None, false);
	}

	public FTK_proficiencyTable.ID GetCurrentSelectedProf()
	{
		FTK_proficiencyTable.ID prof;
		// Only a hovered button that was shown as a proficiency button maps to a proficiency; any
		// other button, or no hover, gives None.
		if (m_SelectedButton && m_ProfButtons.TryGetValue(m_SelectedButton, out prof))
		{
			return prof;
		}
		return FTK_proficiencyTable.ID.None;
	}

	public void GetTargetInfo(FTK_proficiencyTable.ID _prof, out CharacterDummy.TargetType _targetType, out bool _isFriendly)
	{
		_targetType = CharacterDummy.TargetType.None;
		_isFriendly = false;
		if (_prof != FTK_proficiencyTable.ID.None)
		{
			FTK_proficiencyTable entry = FTK_proficiencyTableDB.Get(_prof);
			_targetType = entry.m_Target;
			_isFriendly = entry.m_TargetFriendly;
		}
	}

	// The hovered action's name and the slots that focus can fill.
	public void DisplayBattleActionInfo(uiBattleButton _button, bool _show)
	{
		if (!_show)
		{
			// Clears only if the exited button is still the selected one, so a late exit from an
			// earlier button does not erase the new button's info.
			if (m_SelectedButton == _button)
			{
				m_SelectedButton = null;
				m_ActionInfo.text = string.Empty;
			}
			return;
		}
		m_SelectedButton = _button;
		CharacterOverworld cow = CombatCow;
		FTK_weaponStats2 weapon = FTK_weaponStats2DB.GetDB().GetEntry(cow.m_WeaponID);
		FTK_proficiencyTable.ID prof = GetCurrentSelectedProf();
		switch (_button.m_ButtonType)
		{
		case uiBattleButton.BattleButtonType.attack:
		case uiBattleButton.BattleButtonType.proficiency:
			FTK_proficiencyTable entry = prof == FTK_proficiencyTable.ID.None ? null : FTK_proficiencyTableDB.Get(prof);
			m_ActionInfo.text = entry == null ? weapon.GetAttackDisplay() : entry.GetLocalizedDisplayTitle();
			// A proficiency's positive slot override replaces the weapon's slot count; for
			// example, override 0 with weapon slots 3 gives 3.
			m_CombatActionProfile.m_Slots = entry != null && entry.m_SlotOverride > 0 ? entry.m_SlotOverride : weapon._slots;
			break;
		case uiBattleButton.BattleButtonType.flee:
			m_ActionInfo.text = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsFlee");
			// A hero with the flee skill gets one slot; other heroes get the game default.
			m_CombatActionProfile.m_Slots = cow.m_CharacterStats.m_CharacterSkills.m_Flee ? 1 : GameFlow.Instance.m_DefaultSlots;
			break;
		case uiBattleButton.BattleButtonType.shieldtaunt:
			m_ActionInfo.text = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsTaunt");
			m_CombatActionProfile.m_Slots = GameFlow.Instance.m_DefaultSlots;
			break;
		default:
			// The text key is built from the enum name, so reload gives STR_battleButtonsreload.
			m_ActionInfo.text = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtons" + _button.m_ButtonType);
			// Zero slots, so FocusSlot spends no focus on these actions.
			m_CombatActionProfile.m_Slots = 0;
			break;
		}
	}

	public void FocusSlot(uiBattleButton _button)
	{
		CharacterStats stats = CombatCow.m_CharacterStats;
		// Focus is spent only while points remain, while SpentFocus is below the slot count and
		// while no focus animation is running; with 2 slots and SpentFocus 2, the call does
		// nothing.
		if (stats.m_FocusPoints > 0 && stats.SpentFocus < m_CombatActionProfile.m_Slots && CombatCow.m_UIPlayMainHud.m_FocusAnimatingCount == 0)
		{
			// Clears a leftover interrupt so that this animation's finish is charged.
			m_FocusInterrupt = false;
			CombatCow.m_UIPlayMainHud.AnimateUseFocus(FTKUI.Instance.m_PlayerSlots, this);
		}
	}

	public void FocusSlotAnimateFinish(SlotSystemBase _ssb)
	{
		if (m_FocusInterrupt)
		{
			m_FocusInterrupt = false;
			return;
		}
		// The point is charged when the animation ends, not when it starts.
		CombatCow.m_CharacterStats.SpentFocus++;
		CombatCow.m_CharacterStats.UpdateFocusPoints(-1, true);
	}

	public void FocusSlotAnimateInterrupt()
	{
		// Only a running animation can be interrupted; otherwise no finish callback is pending for
		// the flag to skip.
		if (CombatCow.m_UIPlayMainHud.m_FocusAnimatingCount > 0)
		{
			m_FocusInterrupt = true;
		}
	}
}

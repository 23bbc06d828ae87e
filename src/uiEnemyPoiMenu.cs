/*
 * Builds and drives the encounter sub-panel shown when a character meets an overworld enemy, with
 * the button set chosen by m_Mode. GenerateMenu reads m_Mode, so the caller sets it first. It then
 * picks which of Fight, Ambush, Defend, Sneak and Retreat are shown, prepares the slot panel for
 * ambush or sneak, fills enemy and player portraits and sets the combat music level. Each button
 * handler clears the in-range highlight, zeroes the camera target shift, pushes a named event into
 * the encounter menu's continue FSM and sends the sub-panel finished event. Ambush and sneak
 * either roll slots or, for a ghost, call their callback at once with a passed result. m_SlotRoll,
 * set on hover, is shared by the focus methods and OnMouseOff.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine.UI;

public class uiEnemyPoiMenu : SubPanelBase<MiniHexEnemy>, IFocusSlotCallBack
{
    public enum Mode
    {
        AttackEnemy,
        AmbushedByEnemy,
        AttemptSneak,
        SpotEnemy,
    }

    /// <summary>
    /// Slot output picked by the last ambush or sneak hover; FocusSlot, FocusSlotAnimateFinish and
    /// OnMouseOff read it, so before any hover it holds the enum default.
    /// </summary>
    private FTK_slotOutput.ID m_SlotRoll;

    public bool m_RedrawPortrait;

    public uiActiveTimePortrait m_ActiveTimePortraitPrefab;

    /// <summary>
    /// Not serialized by Unity, so it is never set in the inspector and must be assigned in code
    /// before GenerateMenu runs.
    /// </summary>
    [NonSerialized]
    public uiEnemyPoiMenu.Mode m_Mode;

    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
        this.m_Focusing = false;
        this.m_Buttons[SubPanelBaseBase.ButtonID.Leave].gameObject.SetActive(false);
        this.m_Buttons[SubPanelBaseBase.ButtonID.EndTurn].gameObject.SetActive(false);
        // Button flags: flag shows Fight, flag2 Ambush, flag3 Sneak, flag4 Retreat and flag5
        // Defend; each mode case below sets its own mix.
        bool flag = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        bool flag5 = false;
        base.m_Owner.m_EnemyLevelRoot.gameObject.SetActive(true);
        this.m_Owner.m_EnemyLevel.text = this.ThisHex().m_EnemyCombat.GetEnemyLevelDisplay().ToString();
        // Under the Deimos scourge, a randomizable enemy gets the unknown-enemy name and
        // description; the ambushed case can still overwrite the name for an overworld crew.
        if (HauntManager.IsScourgeActive(HauntManager.Scourge.Deimos) && this.ThisHex().m_EnemyCombat.CanBeRandomized())
        {
            this.m_Owner.m_PoiName.text = FTKHub.Localized<Google2u.TextEnemy>("STR_UnknownEnemy");
            this.m_Owner.m_LoreDescription.text = FTKHub.Localized<Google2u.TextEnemyDescription>("STR_UnknownEnemyDescription");
        }
        switch (this.m_Mode)
        {
            case uiEnemyPoiMenu.Mode.AttackEnemy:
            {
                this.ThisHex().DrawInRange(true, false, false);
                flag = true;
                flag3 = true;
                flag4 = true;
                this.m_Owner.m_FlavorPopup.text = FTKHub.Localized<Google2u.TextMenu>("STR_EncounterEnemy");
                flag2 = true;
                this.m_Owner.m_MultipleEnemies.SetActive(this.ThisHex().m_EnemyCombat.m_OverworldCrew || this.ThisHex() is MiniHexEnemyCamp);
                break;
            }
            // Ambushed shows only Defend. A krakenHead skips the range highlight, and the third
            // DrawInRange argument is true only outside FullChaos.
            case uiEnemyPoiMenu.Mode.AmbushedByEnemy:
            {
                string id = this.ThisHex().m_EnemyCombat.m_ID;
                FTK_enemyCombat.ID iD = FTK_enemyCombat.ID.krakenHead;
                if (id != iD.ToString())
                {
                    if (GameFlow.Instance.FullChaos)
                    {
                        this.ThisHex().DrawInRange(true, false, false);
                    }
                    else
                    {
                        this.ThisHex().DrawInRange(true, false, true);
                    }
                }
                flag5 = true;
                this.m_Owner.m_FlavorPopup.text = string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_GotAmbushed"), CurrentCow.m_CharacterStats.m_CharacterName);
                if (this.ThisHex().m_EnemyCombat.m_OverworldCrew)
                {
                    this.m_Owner.m_PoiName.text = this.ThisHex().GetEnemyDisplayValueForEncounterCard();
                }
                CurrentCow.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_ambushed"), "Play_mus_scourage_sting");
                break;
            }
            case uiEnemyPoiMenu.Mode.AttemptSneak:
            {
                this.ThisHex().DrawInRange(true, false, false);
                this.m_Owner.m_FlavorPopup.text = FTKHub.Localized<Google2u.TextMenu>("STR_SneakEnemy");
                // Sneak is offered only with at least one action point; _getSneakType also returns
                // None at zero, which hides the button too.
                if (CurrentCow.m_CharacterStats.m_ActionPoints > 0)
                {
                    flag3 = true;
                }
                flag = true;
                flag4 = true;
                this.m_Owner.m_MultipleEnemies.SetActive(this.ThisHex().m_EnemyCombat.m_OverworldCrew || this.ThisHex() is MiniHexEnemyCamp);
                break;
            }
            case uiEnemyPoiMenu.Mode.SpotEnemy:
            {
                this.ThisHex().DrawInRange(true, false, false);
                flag = true;
                this.m_Owner.m_FlavorPopup.text = FTKHub.Localized<Google2u.TextMenu>("STR_EncounterEnemy");
                flag4 = true;
                if (CurrentCow.m_CharacterStats.m_ActionPoints > 0)
                {
                    flag3 = true;
                }
                flag2 = true;
                this.m_Owner.m_MultipleEnemies.SetActive(this.ThisHex().m_EnemyCombat.m_OverworldCrew || this.ThisHex() is MiniHexEnemyCamp);
                break;
            }
        }
        // Retreat is hidden when the hex the character last stood on also holds an enemy POI,
        // since there is no free hex to fall back to.
        if (flag4 && CurrentCow.m_LastHexLand.GetPOI() && CurrentCow.m_LastHexLand.GetPOI() is MiniHexEnemy)
        {
            flag4 = false;
        }
        // A None result from either helper hides its button below even when the mode flag allows
        // it; _getAmbushType never returns None.
        FTK_slotOutput.ID sneakType = this._getSneakType(this.ThisHex(), CurrentCow);
        FTK_slotOutput.ID ambushType = this._getAmbushType(this.ThisHex(), CurrentCow);
        this.m_Buttons[SubPanelBaseBase.ButtonID.Fight].gameObject.SetActive(flag);
        this.m_Buttons[SubPanelBaseBase.ButtonID.Ambush].gameObject.SetActive(flag2 && ambushType != FTK_slotOutput.ID.None);
        this.m_Buttons[SubPanelBaseBase.ButtonID.Defend].gameObject.SetActive(flag5);
        this.m_Buttons[SubPanelBaseBase.ButtonID.Sneak].gameObject.SetActive(flag3 && sneakType != FTK_slotOutput.ID.None);
        this.m_Buttons[SubPanelBaseBase.ButtonID.Retreat].gameObject.SetActive(flag4);
        // The first active button in the dictionary's key order gets input focus and becomes
        // m_CurrentSelected.
        foreach (SubPanelBaseBase.ButtonID iD2 in this.m_Buttons.Keys)
        {
            if (this.m_Buttons[iD2].gameObject.activeSelf)
            {
                FTKInput.SetSelected(this.m_Buttons[iD2]);
                this.m_CurrentSelected = this.m_Buttons[iD2].gameObject;
                break;
            }
        }
        if (this.m_Buttons[SubPanelBaseBase.ButtonID.Ambush].gameObject.activeSelf)
        {
            // The slot test skill comes from the slot output entry; ghosts and characters with the
            // Ambush skill get the character-ability button look.
            FTK_weaponStats2.SkillType testSkill = FTK_slotOutputDB.Get(ambushType).m_TestSkill;
            if (CurrentCow.m_CharacterStats.m_CharacterSkills.m_Ambush || CurrentCow.m_CharacterStats.IsGhost)
            {
                this.m_Buttons[SubPanelBaseBase.ButtonID.Ambush].SetAsCharacterAbility(true);
            }
            else
            {
                this.m_Buttons[SubPanelBaseBase.ButtonID.Ambush].SetAsCharacterAbility(false);
            }
            this.m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, ambushType, testSkill, true);
            // The ambush button is unlocked every time it is shown, and its slots are prepared
            // even for a ghost.
            this.m_Buttons[SubPanelBaseBase.ButtonID.Ambush].SetButtonLock(false);
        }
        if (this.m_Buttons[SubPanelBaseBase.ButtonID.Sneak].gameObject.activeSelf)
        {
            FTK_weaponStats2.SkillType testSkill2 = FTK_slotOutputDB.Get(sneakType).m_TestSkill;
            if (CurrentCow.m_CharacterStats.m_CharacterSkills.m_Sneak || CurrentCow.m_CharacterStats.IsGhost)
            {
                this.m_Buttons[SubPanelBaseBase.ButtonID.Sneak].SetAsCharacterAbility(true);
            }
            else
            {
                this.m_Buttons[SubPanelBaseBase.ButtonID.Sneak].SetAsCharacterAbility(false);
            }
            // A ghost's sneak never rolls, because UseSneakButton passes it at once, so no slots
            // are prepared for it.
            if (!CurrentCow.m_CharacterStats.IsGhost)
            {
                this.m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, sneakType, testSkill2, true);
            }
        }
        // Being ambushed turns the encounter into a Defend combat; every other mode counts enemies
        // and party as a Fight.
        GameFlow.CombatType combatType = GameFlow.CombatType.Fight;
        if (flag5)
        {
            combatType = GameFlow.CombatType.Defend;
        }
        List<HexLand> list = new List<HexLand>();
        List<HexLand> list2 = new List<HexLand>();
        // The hexes inside the combat radius around the character's hex are gathered into list,
        // which limits where nearby enemies are looked for.
        int combatRadius = GameLogic.Instance.GetCombatRadius(CurrentCow.m_HexLand);
        CurrentCow.m_HexLand.GetCombatRange(CurrentCow, combatRadius, true, list, list2);
        // num starts at the maximum enemy count and is passed by ref, so the search can use it up
        // as it adds enemies.
        int num = GameFlow.Instance.GetMaxEnemyCountForCombat();
        List<MiniHexEnemy> list3 = new List<MiniHexEnemy>();
        List<string> list4 = new List<string>();
        List<HexLandID> list5 = new List<HexLandID>();
        // The character's current hex must hold a MiniHexEnemy POI for this cast and the lines
        // after it.
        MiniHexEnemy miniHexEnemy = (MiniHexEnemy)CurrentCow.m_HexLand.m_POI;
        // Camps and overworld crews with a crew override set overrideCrew, which is passed to the
        // enemy search.
        bool overrideCrew = miniHexEnemy is MiniHexEnemyCamp || (miniHexEnemy.m_EnemyCombat.m_OverworldCrew && miniHexEnemy.m_EnemyCombat.m_CrewOverride != FTK_enemyCrew.ID.None);
        miniHexEnemy.GetNearbyEnemiesForCombat(combatType, list, ref num, list3, list4, list5, overrideCrew);
        // list4 holds the enemy entries found for the fight and drives the enemy portraits; the
        // party for the same combat type drives the player portraits.
        this.m_Owner.FillEnemyPortraits(list4);
        List<FTKPlayerID> loadPartyPlayers = miniHexEnemy.GetLoadPartyPlayers(CurrentCow, combatType);
        this.m_Owner.FillPlayerPortraits(loadPartyPlayers);
        // The music level is the highest GetCombatMusicLevel among enemies and camps in the
        // in-range hexes, compared as ints; for example Easy plus one enemy at a higher level
        // gives that level.
        AudioManager.CombatLevel combatLevel = AudioManager.CombatLevel.Easy;
        foreach (HexLand hexLand in GameLogic.Instance.m_InRangeHexLand)
        {
            if (hexLand.m_POI)
            {
                if (hexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || hexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
                {
                    MiniHexEnemy miniHexEnemy2 = (MiniHexEnemy)hexLand.m_POI;
                    combatLevel = (AudioManager.CombatLevel)Math.Max((int)combatLevel, (int)miniHexEnemy2.m_EnemyCombat.GetCombatMusicLevel());
                }
            }
        }
        // A boat camp on the character's own hex replaces whatever level was found with Naval.
        MiniHexInfo poi = CurrentCow.m_HexLand.GetPOI();
        if (poi && poi.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
        {
            MiniHexEnemyCamp miniHexEnemyCamp = (MiniHexEnemyCamp)poi;
            if (miniHexEnemyCamp.IsBoat())
            {
                combatLevel = AudioManager.CombatLevel.Naval;
            }
        }
        EncounterSession.Instance.SetCombatMusicLevel(combatLevel);
        AudioManager.Instance.PlayEnemyEncounter();
    }

    public void UseGotAmbushedButton()
    {
        // In FullChaos an ambush is not defended; it goes straight into the fight path.
        if (GameFlow.Instance.FullChaos)
        {
            this.UseFightButton();
        }
        else
        {
            this.ClearInRangeHex();
            RtsCamera.Instance.m_TargetShift = 0f;
            FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuDefend");
            base.SendSubPanelFinishedEvent();
        }
    }

    public void UseFightButton()
    {
        this.ClearInRangeHex();
        RtsCamera.Instance.m_TargetShift = 0f;
        FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuFight");
        base.SendSubPanelFinishedEvent();
    }

    public void UseOneOnOneButton()
    {
        // Logs an error on every call, then follows the fight flow with the menuOneOnOne event.
        UnityEngine.Debug.LogError("uiEnemyPoiMenu UseOneOnOneButton Error");
        this.ClearInRangeHex();
        RtsCamera.Instance.m_TargetShift = 0f;
        FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuOneOnOne");
        base.SendSubPanelFinishedEvent();
    }

    public void UseSneakButton()
    {
        // The menuSneak event is sent before the roll; the final outcome is sent later by
        // SneakCallBack.
        FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuSneak");
        if (CurrentCow.m_CharacterStats.IsGhost)
        {
            uiSlotLegend.SlotOutput slotOutput = new uiSlotLegend.SlotOutput();
            slotOutput.m_Passed = true;
            this.SneakCallBack(slotOutput);
        }
        else
        {
            FTK_slotOutput.ID sneakType = this._getSneakType(this.ThisHex(), CurrentCow);
            FTK_weaponStats2.SkillType testSkill = FTK_slotOutputDB.Get(sneakType).m_TestSkill;
            this.m_Owner.m_SlotPanel.RollSlots(sneakType, testSkill, CurrentCow);
        }
    }

    public void UseAmbushButton()
    {
        FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuAmbush");
        // A ghost passes the check at once through AmbushCallBack and skips the slot roll
        // below.
        if (CurrentCow.m_CharacterStats.IsGhost)
        {
            uiSlotLegend.SlotOutput slotOutput = new uiSlotLegend.SlotOutput();
            slotOutput.m_Passed = true;
            this.AmbushCallBack(slotOutput);
            return;
        }
        FTK_slotOutput.ID ambushType = this._getAmbushType(this.ThisHex(), CurrentCow);
        FTK_weaponStats2.SkillType testSkill = FTK_slotOutputDB.Get(ambushType).m_TestSkill;
        this.m_Owner.m_SlotPanel.RollSlots(ambushType, testSkill, CurrentCow);
    }

    public void UseRetreatButton()
    {
        this.ClearInRangeHex();
        // Retreat refunds focus spent on the slots and switches back to exploration music after
        // the panel closes.
        CurrentCow.m_CharacterStats.ResetSpentFocus(true);
        RtsCamera.Instance.m_TargetShift = 0f;
        FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuRetreat");
        base.SendSubPanelFinishedEvent();
        AudioManager.Instance.PlayExplorationMusic();
    }

    public void ClearInRangeHex()
    {
        this.ThisHex().DrawInRange(false, false, false);
    }

    /// <summary>
    /// A passed sneak continues with menuSneak and brings back exploration music; a failed one
    /// continues with menuFight. Both clear the highlight and the camera shift.
    /// </summary>
    public void SneakCallBack(uiSlotLegend.SlotOutput _output)
    {
        if (_output.m_Passed)
        {
            base.SendSubPanelFinishedEvent();
            FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuSneak");
            this.ClearInRangeHex();
            RtsCamera.Instance.m_TargetShift = 0f;
            AudioManager.Instance.PlayExplorationMusic();
        }
        else
        {
            base.SendSubPanelFinishedEvent();
            FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuFight");
            this.ClearInRangeHex();
            RtsCamera.Instance.m_TargetShift = 0f;
        }
    }

    /// <summary>
    /// A passed ambush continues with menuAmbush; a failed one continues with menuFightDefend.
    /// </summary>
    public void AmbushCallBack(uiSlotLegend.SlotOutput _output)
    {
        this.ClearInRangeHex();
        RtsCamera.Instance.m_TargetShift = 0f;
        if (_output.m_Passed)
        {
            base.SendSubPanelFinishedEvent();
            FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuAmbush");
        }
        else
        {
            base.SendSubPanelFinishedEvent();
            FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuFightDefend");
        }
    }

    /// <summary>
    /// Hovering Ambush stores its slot type and shows the legend. Focus is allowed when the entry
    /// can focus, the character has focus points and has spent fewer than the slot count; with 4
    /// slots, 3 spent allows one more and 4 spent does not.
    /// </summary>
    public void OnAmbushMouseOver()
    {
        if (!CurrentCow.m_CharacterStats.IsGhost)
        {
            this.m_SlotRoll = this._getAmbushType(this.ThisHex(), CurrentCow);
            FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(this.m_SlotRoll);
            uiSlotLegend.Instance.InitializeLegend(CurrentCow, this.m_SlotRoll, entry.m_TestSkill);
            bool can = false;
            if (entry.m_CanFocus && CurrentCow.m_CharacterStats.m_FocusPoints > 0 && CurrentCow.m_CharacterStats.SpentFocus < entry.m_SlotAmount)
            {
                can = true;
            }
            uiToolTipFocusable.gCanFocus = can;
            VisualParams.Instance.SetCursor(can);
        }
        else
        {
            VisualParams.Instance.SetCursor(false);
        }
        this.m_Owner.m_FlavorPopup.text = FTKHub.Localized<Google2u.TextInfo>("STR_CombatAmbushSelect");
    }

    public void OnSneakMouseOver()
    {
        // Same as the ambush hover, and a ghost here also clears gCanFocus because it never rolls.
        if (!CurrentCow.m_CharacterStats.IsGhost)
        {
            this.m_SlotRoll = this._getSneakType(this.ThisHex(), CurrentCow);
            FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(this.m_SlotRoll);
            uiSlotLegend.Instance.InitializeLegend(CurrentCow, this.m_SlotRoll, entry.m_TestSkill);
            bool can = false;
            if (entry.m_CanFocus && CurrentCow.m_CharacterStats.m_FocusPoints > 0 && CurrentCow.m_CharacterStats.SpentFocus < entry.m_SlotAmount)
            {
                can = true;
            }
            uiToolTipFocusable.gCanFocus = can;
            VisualParams.Instance.SetCursor(can);
        }
        else
        {
            VisualParams.Instance.SetCursor(false);
            uiToolTipFocusable.gCanFocus = false;
        }
        this.m_Owner.m_FlavorPopup.text = FTKHub.Localized<Google2u.TextInfo>("STR_CombatSneakSelect");
    }

    public void OnFightMouseOver()
    {
        this.m_Owner.m_FlavorPopup.text = FTKHub.Localized<Google2u.TextInfo>("STR_CombatFightSelect");
        VisualParams.Instance.SetCursor(false);
    }

    public void OnDefendMouseOver()
    {
        this.m_Owner.m_FlavorPopup.text = FTKHub.Localized<Google2u.TextInfo>("STR_CombatDefendSelect");
        VisualParams.Instance.SetCursor(false);
    }

    public void OnRetreatMouseOver()
    {
        this.m_Owner.m_FlavorPopup.text = FTKHub.Localized<Google2u.TextInfo>("STR_CombatRetreatSelect");
        VisualParams.Instance.SetCursor(false);
    }

    /// <summary>
    /// Uses the slot type from the last hover to put the panel back to an unrolled row of that
    /// entry's slot count and to drop the legend and focus cursor.
    /// </summary>
    public void OnMouseOff()
    {
        FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(this.m_SlotRoll);
        this.m_Owner.m_SlotPanel.ResetSlots();
        this.m_Owner.m_SlotPanel.SetPreSlotRoll(entry.m_SlotAmount, 0, entry.m_TestSkill.ToString(), true, false);
        uiSlotLegend.Instance.HideSlotLegend();
        uiToolTipFocusable.gCanFocus = false;
        VisualParams.Instance.SetCursor(false);
    }

    public override void SlotFinishedFunc(int _slotSuccess, FTK_slotOutput.ID _slotOutput)
    {
        base.SlotFinishedFunc(_slotSuccess, _slotOutput);
    }

    /// <summary>
    /// Starts one focus animation at a time and only after a hover has chosen a slot type; the same
    /// three focus checks as the hover apply.
    /// </summary>
    public override void FocusSlot()
    {
        if (!this.m_Focusing && this.m_SlotRoll != FTK_slotOutput.ID.None)
        {
            FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(this.m_SlotRoll);
            if (entry.m_CanFocus && CurrentCow.m_CharacterStats.m_FocusPoints > 0 && CurrentCow.m_CharacterStats.SpentFocus < entry.m_SlotAmount)
            {
                this.m_Focusing = true;
                CurrentCow.m_UIPlayMainHud.AnimateUseFocus(base.m_Owner.m_SlotPanel, this);
            }
        }
    }

    /// <summary>
    /// Only marks the interrupt; FocusSlotAnimateFinish reads the flag and skips spending focus.
    /// </summary>
    public override void FocusSlotAnimateInterrupt()
    {
        if (this.m_Focusing && !this.m_FocusInterrupt)
        {
            this.m_FocusInterrupt = true;
        }
    }

    /// <summary>
    /// Always ends the focusing state. An interrupted animation just clears the flag and costs
    /// nothing.
    /// </summary>
    public override void FocusSlotAnimateFinish(SlotSystemBase _slotSystem)
    {
        this.m_Focusing = false;
        if (this.m_FocusInterrupt)
        {
            this.m_FocusInterrupt = false;
        }
        else
        {
            // Spends one focus: SpentFocus rises by one and focus points drop by one, then the
            // slots and legend are rebuilt with the new count.
            CurrentCow.m_CharacterStats.SpentFocus++;
            CurrentCow.m_CharacterStats.UpdateFocusPoints(-1, true);
            uiEncounterSlots uiEncounterSlots = (uiEncounterSlots)_slotSystem;
            FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(this.m_SlotRoll);
            uiEncounterSlots.PrepareSlots(CurrentCow, this.m_SlotRoll, entry.m_TestSkill, false);
            uiSlotLegend.Instance.InitializeLegend(CurrentCow, this.m_SlotRoll, entry.m_TestSkill);
            // Focus is switched off once points run out or spending reaches the slot count; with 3
            // slots, going from 2 spent to 3 switches it off.
            if (CurrentCow.m_CharacterStats.m_FocusPoints == 0 || CurrentCow.m_CharacterStats.SpentFocus == entry.m_SlotAmount)
            {
                uiToolTipFocusable.gCanFocus = false;
                VisualParams.Instance.SetCursor(false);
            }
        }
    }

    /// <summary>
    /// Skilled ambush against a non-camp gives skilledAmbush, skilled against a camp gives plain
    /// ambush, unskilled against a camp gives campAmbush, and anything else gives ambush.
    /// </summary>
    private FTK_slotOutput.ID _getAmbushType(MiniHexEnemy _mhe, CharacterOverworld _cow)
    {
        FTK_slotOutput.ID result = FTK_slotOutput.ID.ambush;
        if (_cow.m_CharacterStats.m_CharacterSkills.m_Ambush)
        {
            result = FTK_slotOutput.ID.skilledAmbush;
            if (_mhe is MiniHexEnemyCamp)
            {
                result = FTK_slotOutput.ID.ambush;
            }
        }
        else if (_mhe is MiniHexEnemyCamp)
        {
            result = FTK_slotOutput.ID.campAmbush;
        }
        return result;
    }

    /// <summary>
    /// Returns None with zero action points or when the enemy's hex has no sneak hex. Otherwise
    /// ghosts count as skilled, and the skilled and camp rules match the ambush table.
    /// </summary>
    private FTK_slotOutput.ID _getSneakType(MiniHexEnemy _mhe, CharacterOverworld _cow)
    {
        if (_cow.m_CharacterStats.m_ActionPoints == 0)
        {
            return FTK_slotOutput.ID.None;
        }
        if (!_mhe.m_HexLand.HasSneakHex())
        {
            return FTK_slotOutput.ID.None;
        }
        FTK_slotOutput.ID result = FTK_slotOutput.ID.sneak;
        if (_cow.m_CharacterStats.m_CharacterSkills.m_Sneak || _cow.m_CharacterStats.IsGhost)
        {
            result = FTK_slotOutput.ID.skilledSneak;
            if (_mhe is MiniHexEnemyCamp)
            {
                result = FTK_slotOutput.ID.sneak;
            }
        }
        else if (_mhe is MiniHexEnemyCamp)
        {
            result = FTK_slotOutput.ID.campSneak;
        }
        return result;
    }

    public override void Close()
    {
        // The highlight is cleared only while it is showing, before the base close.
        if (GameLogic.Instance.InRangeShowing)
        {
            this.ClearInRangeHex();
        }
        base.Close();
    }
}

/*
 * Base behaviour for a sub panel of the encounter menu. GenerateMenu binds the panel to its owning
 * menu and builds the buttons once, from the panel's own infos followed by the owner's defaults.
 * It registers those buttons as keyboard/controller selectables, then shows either Leave or End
 * Turn. Button actions and slot results are routed by method name through SendMessage.
 * ZoomInFinished hands input focus to the owning player, or blocks the other panel for everyone
 * else, and Close releases focus and hides the panel.
 */
using Google2u;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;

public class SubPanelBaseBase : MonoBehaviour, IFocusSlotCallBack
{
    public enum ButtonID
    {
        Fight,
        Ambush,
        Defend,
        Sneak,
        Engage,
        Retreat,
        Loot,
        Journal,
        Leave,
        EndTurn,
        Revive0,
        Revive1,
        Collect,
        Drink,
        ThrowCoins,
        Train,
        GetHealed,
        BuyIn,
        Attempt,
        Investigate,
        ViewWares,
        UpgradePipe,
        Gamble1,
        Gamble2,
        Gamble3,
        Gamble4,
        Gamble5,
        Gamble6,
        Gamble7,
        Gamble8,
        Gamble9,
        Gamble10,
        Gamble11,
        Gamble12,
        Rest,
        Meditate,
        Secure,
        Enter,
        PartyEnter,
        SealHaunt,
        Tribute,
        Devote,
        Give,
    }

    /// <summary>
    /// Per-button setup data; the Func fields hold method names that are invoked on the panel
    /// through SendMessage.
    /// </summary>
    [System.Serializable]
    public class ButtonInfo
    {
        [System.Serializable]
        public class ButtonArguments
        {
            public int m_Int;
        }
        public ButtonID m_ButtonType;
        public string m_DisplayAs;
        public string m_Func;
        public string m_EnterFunc;
        public string m_RemoteEnterFunc;
        public string m_ExitFunc;
        public bool m_SendArgument;
        public bool m_SlotButton;
        public ButtonArguments m_Arguments;
        public AkEventID m_ClickSound;
    }
    /// <summary>
    /// Pairs a dungeon encounter type with a string ID.
    /// </summary>
    public struct DeliverLootType
    {
        public MiniHexDungeon.EncounterType m_Type;
        public string m_ID;
    }

    public bool m_Focusing = false;
    public bool m_FocusInterrupt = false;
    [System.NonSerialized]
    public uiEncounterMenu m_Owner;
    [System.NonSerialized]
    public bool m_ZoomFinished = false;
    public AkEventID m_EncounterSound = new AkEventID();
    /// <summary>
    /// Keyed by button ID. If a panel info and an owner default share an ID, the default (added
    /// later) replaces it here, though both buttons stay registered as selectables.
    /// </summary>
    public Dictionary<ButtonID, uiPoiButton> m_Buttons = new Dictionary<ButtonID, uiPoiButton>();
    public ButtonInfo[] m_ButtonInfos;
    public DeliverLootType m_CollectLootType;
    /// <summary>
    /// Buttons survive across GenerateMenu calls; this flag makes sure they are instantiated only
    /// on the first call.
    /// </summary>
    private bool m_ButtonsGenerated = false;
    [System.NonSerialized]
    public List<string> m_ActiveButtonText = new List<string>();
    [System.NonSerialized]
    public GameObject m_CurrentSelected;
    [System.NonSerialized]
    public FTKInputFocus m_InputFocus;
    public CharacterOverworld CurrentCow
    {
        // Evaluated on every access, so it follows whichever character is current at that moment.
        get { return GameLogic.Instance.GetCurrentCOW(); }
    }

    /// <summary>
    /// Generate a new Menu
    /// </summary>
    public virtual void GenerateMenu(uiEncounterMenu _owner)
    {
        m_Owner = _owner;
        CurrentCow.m_UIPlayMainHud.RefreshQuickItems();

        m_Owner.m_ActiveSubPanel = this;
        // Disables tooltip focusing globally while the panel is open.
        uiToolTipFocusable.gCanFocus = false;

        m_Owner.m_MultipleEnemies.SetActive(false);

        m_Owner.m_NoFocus.SetActive(false);

        ToggleSlots(false);

        // The focus component is added lazily once; it sets the in-game UI input mode and marks
        // the "uiGameMain" canvas group as non-interactive.
        if (m_InputFocus == null)
        {
            m_InputFocus = gameObject.AddComponent<FTKInputFocus>();
            m_InputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
            m_InputFocus.m_SetNonInteract.Add(new CanvasGroupID("uiGameMain"));
        }

        if (m_ButtonsGenerated == false)
        {
            // Selectables are reset only on the first build, together with button creation.
            m_InputFocus.m_Selectables.Clear();

            for (int i = 0; i < m_ButtonInfos.Length; i++)
            {
                ButtonID id = m_ButtonInfos[i].m_ButtonType;
                m_Buttons[id] = InstantiatePoiButton(m_ButtonInfos[i]);
                if (m_ButtonInfos[i].m_ClickSound != null)
                {
                    m_Buttons[id].GetComponent<uiFTKButton>().m_ClickSound = m_ButtonInfos[i].m_ClickSound;
                }

                m_InputFocus.AddSelectables(m_Buttons[id].GetComponent<FTKSelectable>());
            }


            for (int i = 0; i < m_Owner.m_DefaultButtons.Length; i++)
            {
                ButtonID id = m_Owner.m_DefaultButtons[i].m_ButtonType;
                m_Buttons[id] = InstantiatePoiButton(m_Owner.m_DefaultButtons[i]);
                if (m_Owner.m_DefaultButtons[i].m_ClickSound != null)
                {
                    m_Buttons[id].GetComponent<uiFTKButton>().m_ClickSound = m_Owner.m_DefaultButtons[i].m_ClickSound;
                }
                
                m_InputFocus.AddSelectables(m_Buttons[id].GetComponent<FTKSelectable>());
            }
            m_ButtonsGenerated = true;
        }

        SetAllButtonLock(false);

        // Leave is shown while the character has action points or auto end turn is off. With 0
        // points and auto end turn on, End Turn replaces it.
        if (CurrentCow.m_CharacterStats.m_ActionPoints > 0 || !GameFlow.Instance.GetIsAutoEndTurnOverworld())
        {
            m_Buttons[ButtonID.Leave].gameObject.SetActive(true);
            m_Buttons[ButtonID.EndTurn].gameObject.SetActive(false);
            m_InputFocus.AddSelectables(m_Buttons[ButtonID.Leave].GetComponent<FTKSelectable>());
        }
        else
        {
            m_Buttons[ButtonID.Leave].gameObject.SetActive(false);
            m_Buttons[ButtonID.EndTurn].gameObject.SetActive(true);
            m_InputFocus.AddSelectables(m_Buttons[ButtonID.EndTurn].GetComponent<FTKSelectable>());
        }

        foreach (var item in m_Buttons)
        {
            item.Value.m_ButtonText.gameObject.SetActive(true);
            item.Value.SetTextDisplay();
        }

        // The first registered selectable gets initial focus, so at least one button must exist.
        m_InputFocus.m_FirstSelected = m_InputFocus.m_Selectables[0];
    }

    public virtual object[] GetRemoteButtonParams(ButtonID _buttonID)
    {
        // By default there are no extra parameters for remote button handlers.
        return new object[0];
    }

    /// <summary>
    /// Receives a message when Focus Slot has finished Animating
    /// Must call ZoomInFinished()
    /// </summary>
    /// <param name="_ssb">The Slot System Base that it is using zoom from</param>
    public virtual void FocusSlotAnimateFinish(SlotSystemBase _ssb)
    {
    }

    /// <summary>
    /// Receives a message when Focus Slot has been interupted
    /// Must call ZoomInFinished()
    /// </summary>
    public virtual void FocusSlotAnimateInterrupt()
    {
    }

    /// <summary>
    /// Toggle visibility of Slots
    /// </summary>
    /// <param name="_toggle"></param>
    public void ToggleSlots(bool _toggle)
    {
        // Shows or hides the owner's slot panel as a whole.
        m_Owner.m_SlotPanel.gameObject.SetActive(_toggle);
    }

    /// <summary>
    /// Close the Sub Panel
    /// </summary>
    public virtual void Close()
    {
        // Input focus is released before the panel object is deactivated.
        FTKInput.Instance.LostFocus(m_InputFocus);
        gameObject.SetActive(false);
        VisualParams.Instance.SetCursor(false);
        uiSlotLegend.Instance.HideSlotLegend();
    }

    /// <summary>
    /// This is used to resend an Encounter Message for when a sub panel is closed
    /// </summary>
    public void SendSubPanelFinishedEvent()
    {
        // Broadcasts the encounter-menu message to all clients with fixed arguments.
        MessageCoordinator.Instance.RPCAllSelf("ShowEncounterMenu", new object[] { false, false, null, uiEnemyPoiMenu.Mode.AmbushedByEnemy, null });
    }

    /// <summary>
    /// Instantiate a poi button
    /// </summary>
    /// <param name="_bi"></param>
    /// <returns></returns>
    public uiPoiButton InstantiatePoiButton(ButtonInfo _bi)
    {
        uiPoiButton obj = Instantiate(FTKUI.Instance.m_PoiButtonPrefab) as uiPoiButton;

        obj.m_Owner = this;
        obj.m_ButtonInfo = _bi;

        // Passing false keeps local layout values, and the scale is then reset to one.
        obj.transform.SetParent(transform, false);
        obj.transform.localScale = Vector3.one;

        return obj;
    }

    public virtual void UseLeaveOrEndTurnButton()
    {
        // The owner handles leaving or ending the turn, and the encounter event is then resent.
        FTKUI.Instance.m_EncounterMenu.LeaveOrEndTurn();
        SendSubPanelFinishedEvent();
    }

    public void SetAllButtonLock(bool _lock)
    {
        foreach (var item in m_Buttons.Values)
        {
            item.SetButtonLock(_lock);
        }
    }

    public void SetGoldCostDisplay(int _cost, bool _display)
    {
        if (_display)
        {
            // The cost text is updated only when showing it; the root is toggled either way.
            m_Owner.m_Cost.text = _cost.ToString();
        }
        m_Owner.m_CostRoot.gameObject.SetActive(_display);

    }

    /// <summary>
    /// Outside a dungeon the tier stays None. Inside one, the tier is derived from the dungeon's
    /// ID, type, realm, stage, level and instance. The legend turns success count, output and tier
    /// into a result, which is sent to the callback named by the output entry, if any.
    /// </summary>
    public virtual void SlotFinishedFunc(int _slotSuccess, GridEditor.FTK_slotOutput.ID _slotOutput)
    {
        var slotOutput = GridEditor.FTK_slotOutputDB.GetDB().GetEntry(_slotOutput);
        var currentTier = GridEditor.FTK_progressionTier.ID.None;

        if(CurrentCow.GetPOI() is MiniHexDungeon)
        {
            var poi = (MiniHexDungeon)CurrentCow.GetPOI();

            currentTier = GridEditor.FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfDungeon(poi.m_ID,
                poi.GetDungeonType(),
                poi.m_HexLand.m_HexInfo.m_Realm,
                poi.m_HexLand.m_HexInfo.m_StageIndex,
                poi.m_Level,
                poi.m_InstanceID);
        }

        uiSlotLegend.SlotOutput slotResult = uiSlotLegend.Instance.GetSlotOutputResult(_slotSuccess, _slotOutput, currentTier);     // gets correct result

        if (!string.IsNullOrEmpty(slotOutput.m_PostSlotCallBack))
        {
            SendMessage(slotOutput.m_PostSlotCallBack, slotResult);
        }
    }

    public virtual void FocusSlot()
    {

    }

    public void ZoomInFinished()
    {
        // Per the focus-slot callbacks above, overrides must reach this once zooming ends.
        m_ZoomFinished = true;

        if (CurrentCow.IsOwner)
            FTKInput.Instance.SetFocus(m_InputFocus);
        else
        {
            // Characters not owned locally cannot interact, so the other panel's canvas group
            // stops taking input and raycasts.
            CanvasGroup cg = uiCanvasGroupOtherPanel.Instance.GetComponent<CanvasGroup>();
            cg.interactable = false;
            cg.blocksRaycasts = false;
        }
    }

    public void RemoteButtonSelected(ButtonID _id, object[] _remoteParams)
    {
        // The selected button runs its remote enter method (with parameters) or else its plain
        // enter method; every other button's text is hidden.
        foreach (var item in m_Buttons)
        {
            if (item.Key == _id)
            {
                if (!string.IsNullOrEmpty(item.Value.m_ButtonInfo.m_RemoteEnterFunc))
                {
                    item.Value.m_Owner.SendMessage(item.Value.m_ButtonInfo.m_RemoteEnterFunc, _remoteParams);
                }
                else if (!string.IsNullOrEmpty(item.Value.m_ButtonInfo.m_EnterFunc))
                {
                    item.Value.m_Owner.SendMessage(item.Value.m_ButtonInfo.m_EnterFunc);
                }
            }
            else
            {
                item.Value.m_ButtonText.gameObject.SetActive(false);
            }
        }
    }
}

/*
 * Implements the alluring pool POI, which lets a character portal to another visible pool. The
 * activation state drives the effects, light and water material. Taking a pool through
 * GoToThisPool deactivates it on all clients, and UpdateTurnMC reactivates it once its round
 * counter reaches the cooldown. The location menu opens only when the pool is active and at least
 * one other non-hidden pool exists; otherwise a message asks the player to find more pools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniHexAlluringPool : MiniHexInfo {
    public GameObject m_FX;
    public GameObject m_Light;
    public MeshRenderer m_Water;
    public Material m_PoolOn;
    public Material m_PoolOff;

    public override void Initialize() {
        base.Initialize();
        if (m_Deactivated) {
            DeactivateHex();
        }
        else {
            ActivateHex();
        }

        // A deserialized pool keeps its saved hidden flag; only a fresh pool takes the game
        // definition's setting.
        if (!m_IsDeserializing)
            m_Hidden = GameLogic.Instance.GetGameDef().m_HideAlluringPools;

        if (m_Hidden)
            HidePoi();
    }

    /// <summary>
    /// The body is empty, so no art asset is created here.
    /// </summary>
    protected override void _instantiateArtAsset() {
    }

    [PunRPC]
    public override void DeactivateHex() {
        m_Deactivated = true;
        // Both activation states reset m_RoundCount to 0, so the cooldown counts from the last
        // change.
        m_RoundCount = 0;
        m_FX.SetActive(false);
        m_Water.material = m_PoolOff;
        m_Light.SetActive(false);
        ActiveFxToggle(false, false);
    }

    [PunRPC]
    public override void ActivateHex() {
        m_Deactivated = false;
        m_RoundCount = 0;
        m_FX.SetActive(true);
        m_Water.material = m_PoolOn;
        m_Light.SetActive(true);
        ActiveFxToggle(true, false);
    }

    public override bool ShowLocationMenu() {
        if (m_Deactivated) {
            return false;
        }

        if (!FoundEnoughPools()) {
            return false;
        }

        return true;
    }

    public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm) {
        if (!FoundEnoughPools()) {
            // Builds a formatted global message from STR_MoreAlluringPools and this hex's POI
            // display name. The base menu is not shown in this branch.
            OnlineText _override = new OnlineText(new OnlineText.Data("STR_MoreAlluringPools", false, OnlineText.Data.LocTable.TextMisc), new OnlineText.Data(OnlineText.Data.Type.POIDisplay, m_HexLand.GetHexLandID(), true, OnlineText.Data.LocTable.TextMisc), OnlineText.FormatType.Format);
            MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, _override, 0f);
        }
        else {
            base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
        }
    }

    private bool FoundEnoughPools() {
        // Counts the other pools that are not hidden; deactivated ones still count.
        return GetAlluringPoolOptions().Count > 0;
    }

    public override string GetFoundInfoString() {
        return FTKHub.Localized<Google2u.TextInfo>("STR_AlluringPoolFoundInfo1");
    }

    public override PoiProfile GetPOIProfile() {
        PoiProfile poiProfile = new PoiProfile();
        poiProfile.m_Title = GetPOIDisplayValue();
        poiProfile.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_" + GetIDString() + "Effect");
        poiProfile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod];
        poiProfile.m_StateLocked = m_Deactivated;
        return poiProfile;
    }

    public override void UpdateTurnMC(bool _isNewRound) {
        base.UpdateTurnMC(_isNewRound);
        // Reactivation needs m_RoundCount to equal the cooldown amount exactly, and it is checked
        // only at the start of a new round.
        if (_isNewRound && m_Deactivated && m_RoundCount == GameFlow.Instance.m_AlluringPoolCoolDownAmount) {
            RPCAllSelf("ActivateHex");
        }
    }

    public void OnEnterPool(CharacterOverworld _cow) {
        uiLocationMenuDisplay.Instance.HideTemporarily();
        uiLocationMenuDisplay.Instance.m_ContinueFSM.SetEvent("EnterPortal");
        FTKUI.Instance.m_ChooseRewardMenu.InitializeAlluringPool(_cow);
    }

    public void GoToThisPool(CharacterOverworld _cow) {
        StartCoroutine(GoToThisPoolSequence(_cow));
    }

    private IEnumerator GoToThisPoolSequence(CharacterOverworld _cow) {
        // Deactivates the destination pool on all clients before the move, then waits 0.75
        // seconds.
        RPCAllSelf("DeactivateHex");
        yield return new WaitForSeconds(0.75f);
        // The achievement is granted only when the character starts on a different hex from this
        // pool.
        if(m_HexLand != _cow.m_HexLand)
            GameFlow.Instance.RPCAllSelf("TryAndSetAchievementAllClients", GridEditor.FTK_achievement.ID.ACH_USE_ALLURING_POOL);

        // m_BlockLocationMenu is true only while PortalMoveTo runs for this pool's hex.
        m_BlockLocationMenu = true;
        _cow.PortalMoveTo(m_HexLand);
        m_BlockLocationMenu = false;
        // Tracking stops only if the character is still not on this pool's hex after PortalMoveTo
        // returns.
        if (m_HexLand != _cow.m_HexLand) {
            Movement.Instance.StopTracking();
        }
    }

    public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep) {
        base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);
        switch (_entry.m_MethodInfo.Name) {
            case "OnEnterPool":
                // When peeking, the OnEnterPool entry is shown but disabled.
                if (_isPeep) {
                    _entry.DisableButton();
                }
                break;
        }
    }

    /// <summary>
    /// Returns every other pool that is not hidden, including deactivated ones, each cast to
    /// MiniHexAlluringPool.
    /// </summary>
    public List<MiniHexAlluringPool> GetAlluringPoolOptions() {
        List<MiniHexAlluringPool> list = new List<MiniHexAlluringPool>();
        foreach (MiniHexInfo pOI in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.AlluringPool)) {
            if (pOI == this) {
                continue;
            }
            if (!pOI.m_Hidden)
                list.Add((MiniHexAlluringPool)pOI);
        }
        return list;
    }
}

/*
 * Networked safe camp hex. Initialize starts a decay timer and tints the tent with its owner's
 * colour. Its location menu offers resting, which increments the inn queue and ends the turn, and
 * meditating, which fills focus and ends the turn; both are disabled when peeping.
 */
using UnityEngine;
using GridEditor;

public class MiniHexSafeCamp : MiniHexInfo
{
    /// <summary>
    /// The owner is stored in slot 3 of the Photon instantiation data, which makes COUNT 4.
    /// </summary>
    public enum InstantiationDataSafeCamp
    {
        Owner = 3,
        COUNT
    };

    public Renderer m_Tent;

    public CharacterOverworld m_Owner;
    
    public override void Awake2()
    {
        base.Awake2();
    }

    /// <summary>
    /// Overridden as empty, so no base art instantiation runs for this hex.
    /// </summary>
    protected override void _instantiateArtAsset()
    {
    }

    public override void Initialize()
    {
        base.Initialize();

        CreateTimer(GameLogic.Instance.m_MiscManager.m_SafeCampDecay);

        // The owner ID may match no character, and the tint is then skipped. The colour goes to
        // material slot 1, so the tent renderer needs at least two materials.
        m_Owner = FTKHub.Instance.GetCharacterOverworldByFID((FTKPlayerID)m_PhotonView.instantiationData[(int)InstantiationDataSafeCamp.Owner]);
        if (m_Owner)
        {
            m_Tent.materials[1].color = m_Owner.m_CharacterStats.m_ColorMain;
        }
    }

    public override bool ShowLocationMenu()
    {
        return true;
    }

    /// <summary>
    /// Rest is recorded by incrementing the queue counter, then the menu shuts down and the turn is
    /// forced to end.
    /// </summary>
    public void OnRest(CharacterOverworld _cow)
    {
        _cow.m_CharacterStats.m_InnQue++;

        uiLocationMenuDisplay.Instance.StartShutdown(null);
        uiLocationMenuDisplay.Instance.ForceEndTurn();
    }

    public void OnMeditate(CharacterOverworld _cow)
    {
        // Focus is updated with 100, and a character ability event with no skill is played.
        _cow.m_CharacterStats.UpdateFocusPoints(100, true);
        _cow.PlayCharacterAbilityEvent(FTK_characterSkill.ID.None);
        _cow.SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_fullFocus"), string.Empty, false);

        uiLocationMenuDisplay.Instance.StartShutdown(null);
        uiLocationMenuDisplay.Instance.ForceEndTurn();
    }

    public override PoiProfile GetPOIProfile()
    {
        var profile = new PoiProfile();
        profile.m_Title = GetPOIDisplayValue();
        profile.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_" + GetIDString() + "Effect");
        profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod];
        return profile;
    }

    public override MenuPOIDisplayValues GetMenuDisplayValues()
    {
        var retVal = base.GetMenuDisplayValues();
        // The bottom text is a pattern whose {0} becomes the decay setting.
        retVal.m_Bottom = string.Format(retVal.m_Bottom, GameLogic.Instance.m_MiscManager.m_SafeCampDecay);
        return retVal;
    }

    public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
    {
        base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);
        switch (_entry.m_MethodInfo.Name)
        {
            case "OnRest":
            case "OnMeditate":
                {
                    // When peeping, both actions are still shown but disabled.
                    if (_isPeep)
                    {
                        _entry.DisableButton();
                    }
                    break;
                }
        }
    }
}

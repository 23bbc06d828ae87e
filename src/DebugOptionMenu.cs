/*
 * Backs a debug panel of buttons and toggles. Awake restores the screen-edge scrolling setting
 * from PlayerPrefs and hides the panel, and each public handler forwards to a game singleton such
 * as GameLogic, FTKHub or GameCheat. Handlers that change characters act only on characters whose
 * PhotonView belongs to this client.
 */
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class DebugOptionMenu : MonoBehaviour {
    public Transform m_DebugPanel;

    public Toggle m_AlwaysEffect;
    public Toggle m_EnemyNoDamage;

    private void Awake()
    {
        RtsCameraMouse rtsCamera = OverworldCamera.Instance.GetComponent<RtsCameraMouse>();
        // Edge scrolling defaults to on (1) when the "EdgeScroll" key was never saved; EdgeScroll
        // writes the same key.
        rtsCamera.AllowScreenEdgeMove = PlayerPrefs.GetInt("EdgeScroll", 1) == 1;
        m_DebugPanel.gameObject.SetActive(false);
    }

    private void Update()
    {

    }

    /// <summary>
    /// Syncs both toggles to the current GameCheat flags.
    /// </summary>
    void Initialize()
    {
        m_AlwaysEffect.isOn = GameCheat.Instance.m_AlwaysEffect;
        m_EnemyNoDamage.isOn = GameCheat.Instance.m_EnemyNoDamage;
    }

    public void RevealMap()
    {
        GameLogic.Instance.RevealMap();
    }

    public void UnrevealMap()
    {
        GameLogic.Instance.UnrevealMap();
    }

    public void EdgeScroll( bool _on)
    {
        RtsCameraMouse rtsCamera = OverworldCamera.Instance.GetComponent<RtsCameraMouse>();
        rtsCamera.AllowScreenEdgeMove = _on;
        PlayerPrefs.SetInt("EdgeScroll", _on ? 1 : 0);
    }
    
    public void PartyFullHeal()
    {
        // Heals each locally owned character, skipping any that is waiting to respawn.
        foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
        {
            if (cow.m_PhotonView.isMine && !cow.m_WaitForRespawn)
            {
                cow.m_CharacterStats.PlayerFullHealCheat();
            }
        }
    }

    public void OpenBugMenu()
    {
        Debug.Log("[DebugOptionMenu.OpenBugMenu] Entered");
    }

    /// <summary>
    /// Gives each locally owned character 10 teleport scrolls and 10 group teleport scrolls, added
    /// one item at a time.
    /// </summary>
    public void AddTeleportScrolls()
    {
        int numScrolls = 10;
        foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
        {
            if (cow.m_PhotonView.isMine)
            {
                for (var i = 0; i < numScrolls; i++)
                {
                    cow.AddItemToBackpack(FTK_itembase.ID.scrollteleport, false);
                    cow.AddItemToBackpack(FTK_itembase.ID.scrollgroupteleport, false);
                }
            }
        }
    }

    public void ToggleAlwaysEffect(bool _IsOn)
    {
        GameCheat.Instance.m_AlwaysEffect = _IsOn;
    }

    public void ToggleEnemyNoDamage(bool _IsOn)
    {
        GameCheat.Instance.m_EnemyNoDamage = _IsOn;
    }

    /// <summary>
    /// The poison and curse handlers only log a warning.
    /// </summary>
    public void CurrentPlayerPoison()
    {
        Debug.LogWarning("[DebugOptionMenu.CurentPlayerPoison] Command not available in FTK_RELEASE");
    }

    public void CurrentPlayerCurse()
    {
        Debug.LogWarning("[DebugOptionMenu.CurentPlayerPoison] Command not available in FTK_RELEASE");
    }
    
    public void CurrentPlayerAddAllItems()
    {
        // Acts only when the character whose turn it is belongs to this client.
        if (GameLogic.Instance.GetCurrentCOW().m_PhotonView.isMine)
        {
            FTKHub.Instance.AddItemsToBackpack(GameLogic.Instance.GetCurrentCOW());
        }
    }

    public void CurrentPlayerAddGold()
    {
        if (GameLogic.Instance.GetCurrentCOW().m_PhotonView.isMine)
        {
            // Adds 100 gold to the current character.
            GameLogic.Instance.GetCurrentCOW().m_CharacterStats.ChangeGold(100, true, true, false);
        }
    }
    
    public void CurrentPlayerAddAllConsumables()
    {
        if (GameLogic.Instance.GetCurrentCOW().m_PhotonView.isMine)
        {
            FTKHub.Instance.AddConsumableItemsToBackpack(GameLogic.Instance.GetCurrentCOW(), 1);
        }
    }

    public void SkipRound()
    {
        FTKHub.Instance.AdvanceRound();
    }
}

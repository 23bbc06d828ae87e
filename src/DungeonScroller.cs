/*
 * Scrolls the overlay camera from one dungeon room diorama to the next and reports each stage to
 * the dungeon flow state machine through named events. Two sections, m_SectionCurrent and
 * m_SectionNext, trade roles on every scroll. The next section is placed one room length along -z,
 * the camera eases between their "ScrollStart" targets, and FinishScrolling then shifts everything
 * +z so the entered room lands where the old one stood. PrepareScroll must run before
 * StartScrolling, because it sets m_SectionNext, m_FadeToColor, m_DoScroll and the camera
 * endpoints that StartScrolling and UpdateScrolling read. Stair exits fade to a colour in
 * FadeToBlack, which sets m_FadeIn so the following scroll starts opaque and fades back in.
 */
using System.Collections;
using Google2u;
using UnityEngine;

public class DungeonScroller : MonoBehaviour
{
  /// <summary>
  /// Linear fog start distance that EnableFog applies; m_DungeonFogEnd is where the fog reaches
  /// full density.
  /// </summary>
  public float m_DungeonFogStart = 10f;
  public float m_DungeonFogEnd = 20f;
  public Color m_DungeonFogColor = Color.black;
  /// <summary>
  /// Evaluated with the clamped 0..1 scroll progress, and its output is the Lerp factor between
  /// m_StartPos and m_EndPos. Vector3.Lerp clamps that factor, so curve values outside 0..1 hold
  /// the camera at an endpoint.
  /// </summary>
  public AnimationCurve m_ScrollCurve;
  /// <summary>
  /// Seconds for the camera move. It is used as a divisor, so it must be positive.
  /// </summary>
  public float m_ScrollTime = 3f;
  /// <summary>
  /// Seconds for each fade: the fade-in during a scroll, FadeToBlack, FadeInMountainTop and the
  /// fade-in in StairPause.
  /// </summary>
  public float m_StairFadeTime = 1f;
  public float m_StairPauseTime = 1f;
  /// <summary>
  /// Z offset between the two sections. With current at z=0, next is placed at -12; after
  /// FinishScrolling adds 12, the entered room sits at 0 again.
  /// </summary>
  public float m_DungeonRoomLength = 12f;
  public float m_DoorOpenTime = 1f;

  /// <summary>
  /// ScrollComplete swaps these two references, so the same pair of objects alternates between the
  /// current and next roles.
  /// </summary>
  public DioramaDungeon m_SectionCurrent;
  public DioramaDungeon m_SectionNext;
  /// <summary>
  /// Cached by Instance on first lookup.
  /// </summary>
  private static DungeonScroller _gDungeonScroller = null;

  /// <summary>
  /// The hex POI of this player's overworld character is cast to MiniHexDungeon in PrepareScroll
  /// and StartScrolling.
  /// </summary>
  public FTKPlayerID m_CurrentPlayer;
  /// <summary>
  /// Camera path endpoints, filled in by PrepareScroll and read every frame by UpdateScrolling.
  /// </summary>
  public Vector3 m_StartPos;
  public Vector3 m_EndPos;

  private CameraCutManager m_CurrentCameraCutManager;

  /// <summary>
  /// Selects the scroll end point, the camera cut sequences and the message FinishScrolling shows.
  /// </summary>
  public MiniHexDungeon.EncounterType m_EncounterType;
  public int m_EncounterContext;
  /// <summary>
  /// When false, PrepareScroll skips the "ScrollStart" camera cut. SetEncounterAfterStair clears
  /// it.
  /// </summary>
  public bool m_PlayStartCameraCut;

  /// <summary>
  /// When true, the overlay fade starts fully opaque in StartScrolling and clears during the
  /// scroll. FadeToBlack sets it; UpdateScrolling and FadeInMountainTop reset it.
  /// </summary>
  public bool m_FadeIn;
  [System.NonSerialized]
  public bool m_DungeonMusicPlaying;
  private bool m_ScrollFromStair;
  private FadeToColor m_FadeToColor;
  private bool m_IsHarazuel;
  private bool m_IsSnowMountain;
  /// <summary>
  /// Picks which Harazuel section must be current: 0 needs a section that is not a
  /// DioramaDungeonHarazuel, 1 needs one that is.
  /// </summary>
  private int m_HarazuelRoom;
  /// <summary>
  /// Only the snow mountain last-level path sets this false. That path skips positioning and sends
  /// "dontScroll" instead of starting UpdateScrolling.
  /// </summary>
  private bool m_DoScroll = true;

  public delegate void ContinueFunction();

  /// <summary>
  /// Set by StartScrolling. Both UpdateScrolling and FadeInMountainTop measure their fades from it,
  /// so time that passes before ScrollComplete already counts toward the mountain-top fade.
  /// </summary>
  private float m_StartTime;

  /// <summary>
  /// Looked up lazily with FindObjectOfType. Because of Unity's overloaded null check, a destroyed
  /// cached instance is looked up again.
  /// </summary>
  public static DungeonScroller Instance
  {
    get
    {
      if (_gDungeonScroller == null)
      {
        _gDungeonScroller = FindObjectOfType<DungeonScroller>();
      }
      return _gDungeonScroller;
    }
  }

  public bool IsCameraCutRunning()
  {
    return CameraCutManager.IsCameraCutRunning;
  }

  /// <summary>
  /// The room entered after a stair is set up as an enemy encounter with no opening camera cut.
  /// </summary>
  public void SetEncounterAfterStair()
  {
    m_EncounterType = MiniHexDungeon.EncounterType.Enemy;
    m_PlayStartCameraCut = false;
  }

  public void EnableFog()
  {
    RenderSettings.fog = true;
    RenderSettings.fogMode = FogMode.Linear;
    RenderSettings.fogStartDistance = m_DungeonFogStart;
    RenderSettings.fogEndDistance = m_DungeonFogEnd;
    RenderSettings.fogColor = m_DungeonFogColor;
  }

  /// <summary>
  /// Chooses and prepares the next section, computes the camera path and plays the opening cut. It
  /// then sends "startDontWait" for the fade path or "startWait" for the scroll path.
  /// </summary>
  public void PrepareScroll()
  {
    uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Dungeon);

    FTKHub.Instance.ResetAllDummiesCombat();

    m_FadeToColor =
        FTKHub.Instance.m_OverlayCamera.GetComponent<FadeToColor>();

    // The next section is whatever DioramaManager pairs with the current one.
    m_SectionNext = (DioramaDungeon) DioramaManager.Instance.GetDungeonPair(m_SectionCurrent);

    CharacterOverworld characterOverworldByFID =
        FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);
    MiniHexDungeon miniHexDungeon =
        (MiniHexDungeon) characterOverworldByFID.m_HexLand.GetPOI();

    m_DoScroll = true;

    m_IsHarazuel = miniHexDungeon.m_ID == GridEditor.FTK_dungeonEncounter.ID.Harazuel;
    m_IsSnowMountain =
        miniHexDungeon.m_ID == GridEditor.FTK_dungeonEncounter.ID.SnowMountain;
    // At the last level, Stair and Enemy give room 1 and every other type records the final-room
    // achievement and gives room 0. On other levels, Enemy gives room 0 and anything else gives
    // room 1.
    if (m_IsHarazuel)
    {
      if (miniHexDungeon.IsAtLastLevel())
      {
        if (m_EncounterType == MiniHexDungeon.EncounterType.Stair)
        {
          // we're coming from a stair, so we should already be in the boss section
          // boss section is in the 2nd set
          m_HarazuelRoom = 1;
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
        {
          // we're arriving in the stair section, so we should we should already be
          // in the boss section boss section is in the 2nd set
          m_HarazuelRoom = 1;
        }
        else
        {
          StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(
              GridEditor.FTK_achievement.ID.ACH_FINAL_ROOM_HARAZUEL, true);
          m_HarazuelRoom = 0;
        }
      }
      else
      {
        if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
        {
          m_HarazuelRoom = 0;
        }
        else
        {
          m_HarazuelRoom = 1;
        }
      }

      // If the current section is the wrong type, the references are swapped so the needed section
      // becomes current.
      if (m_HarazuelRoom == 0)
      {
        // we need section 1
        if (m_SectionCurrent is DioramaDungeonHarazuel)
        {
          // we don't have section 1, so the let's swap
          DioramaDungeon temp = m_SectionNext;
          m_SectionNext = m_SectionCurrent;
          m_SectionCurrent = temp;
        }
        // change the ending in section 1 to be either the stair or the portal
        // depending if this is the last level
        DioramaDungeonHarazuel2 next = (DioramaDungeonHarazuel2) m_SectionCurrent;
        if (miniHexDungeon.IsAtLastLevel())
        {
          next.SetPortal();
        }
        else
        {
          next.SetStair();
        }
      }
      else
      {
        // we need section 2
        if (!(m_SectionCurrent is DioramaDungeonHarazuel))
        {
          // we don't have section 2, so the let's swap
          DioramaDungeon temp = m_SectionNext;
          m_SectionNext = m_SectionCurrent;
          m_SectionCurrent = temp;
        }

        // we currently have section 2
        m_SectionCurrent.gameObject.SetActive(true);

        // change the ending in section 2 to be either the stair or the portal
        // depending if this is the last level
        DioramaDungeonHarazuel2 current = (DioramaDungeonHarazuel2) m_SectionNext;
        if (miniHexDungeon.IsAtLastLevel())
        {
          current.SetPortal();
        }
        else
        {
          current.SetStair();
        }
      }
    }
    else if (m_IsSnowMountain)
    {
      // The mountain top replaces the paired section and no scroll happens; ScrollComplete then
      // takes its non-scroll branch.
      if (miniHexDungeon.IsAtLastLevel())
      {
        // when we're entering the snow mountain top from the 2nd floor the
        // fog will break if we don't get the instance of snow mountain top from the
        // diorama manager
        m_SectionNext = (DioramaDungeon) DioramaManager.Instance.GetMountainTop();
        m_DoScroll = false;
      }
      else
      {
        // The room takes the place of the stair in the section being left, in case the previous
        // visit showed a stair.
        if (m_SectionCurrent.m_Stair != null)
        {
          m_SectionCurrent.m_Stair.gameObject.SetActive(false);
        }

        if (m_SectionCurrent.m_Room != null)
        {
          m_SectionCurrent.m_Room.gameObject.SetActive(true);
        }
      }
    }
    else
    {
      if (m_SectionCurrent.m_Stair != null)
      {
        m_SectionCurrent.m_Stair.gameObject.SetActive(false);
      }

      if (m_SectionCurrent.m_Room != null)
      {
        m_SectionCurrent.m_Room.gameObject.SetActive(true);
      }
    }

    // The next section is cleaned up and shown before it is moved and before its camera targets
    // are read.
    m_SectionNext.CleanUpDiorama(false);
    m_SectionNext.gameObject.SetActive(true);

    m_CurrentCameraCutManager = CameraCutManager.Instance;

    if (m_DoScroll)
    {
      // For example, with the current section at z=5 and a length of 12, the next section is
      // placed at z=-7.
      Vector3 pos = m_SectionCurrent.transform.position;
      pos.z -= m_DungeonRoomLength;
      m_SectionNext.transform.position = pos;

      m_StartPos = m_SectionCurrent.GetCameraShotManager().GetTarget(
          "ScrollStart").position;
      m_EndPos = m_SectionNext.GetCameraShotManager().GetTarget(
          "ScrollStart").position;

      // Only z is replaced, so the scroll length comes from the diorama. For example, an end z of
      // -7 with m_ScrollDist 20 gives a start z of 13, while x and y stay from the current
      // section's target.
      if (m_IsHarazuel && m_HarazuelRoom == 0)
      {
        DioramaDungeonHarazuel harazuel = (DioramaDungeonHarazuel) m_SectionNext;
        m_StartPos.z = m_EndPos.z + harazuel.m_ScrollDist;
      }

      // Stair ends at the next section's "StairStand" target instead of "ScrollStart". ExitRoom
      // plays no cut, and types not listed here play none either.
      switch (m_EncounterType)
      {
        case MiniHexDungeon.EncounterType.ExitRoom:
          // do nothing
          break;

        case MiniHexDungeon.EncounterType.Enemy:
        case MiniHexDungeon.EncounterType.Trap1:
        case MiniHexDungeon.EncounterType.Trap2:
        case MiniHexDungeon.EncounterType.Trap3:
        case MiniHexDungeon.EncounterType.UnlockedChest:
        case MiniHexDungeon.EncounterType.LockedChest:
        case MiniHexDungeon.EncounterType.UnlockedChestMimic:
        case MiniHexDungeon.EncounterType.LockedChestMimic:
        case MiniHexDungeon.EncounterType.RoyalChest:
        case MiniHexDungeon.EncounterType.Door:
        case MiniHexDungeon.EncounterType.EmptyRoom:
        case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
          if (m_PlayStartCameraCut)
          {
            // play camera cut to get from the doorway to the scroll start target
            m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollStart");
          }

          break;

        case MiniHexDungeon.EncounterType.Stair:
          if (m_PlayStartCameraCut)
          {
            // play camera cut to get from the doorway to the scroll start target
            m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollStart");
          }

          m_EndPos = m_SectionNext.GetCameraShotManager().GetTarget("StairStand").position;
          break;

        case MiniHexDungeon.EncounterType.Cleared:
          if (m_PlayStartCameraCut)
          {
            // play camera cut to get from the doorway to the scroll start target
            m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollStart");
          }

          break;
      }
    }


    // EmptyRoom takes the fade path even when m_FadeIn is false.
    if (m_FadeIn || m_EncounterType == MiniHexDungeon.EncounterType.EmptyRoom)
    {
      // StateEnter -> FadeOut -> FinishedFadeOut
      GameLogic.Instance.m_DungeonFlow.SendEvent("startDontWait");
    }
    else
    {
      // StateEnter -> ScrollStep -> ScrollDone
      GameLogic.Instance.m_DungeonFlow.SendEvent("startWait");
    }
  }

  /// <summary>
  /// Makes the next section the active encounter diorama, initializes it for the current room,
  /// starts the clock and either begins the scroll coroutine or reports that there is no scroll.
  /// </summary>
  public void StartScrolling()
  {
    AudioManager.Instance.AudioEvent("Play_sfx_dungeon_tunnel_transition", null);

    CharacterOverworld characterOverworldByFID =
        FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);
    MiniHexDungeon miniHexDungeon =
        (MiniHexDungeon) characterOverworldByFID.m_HexLand.GetPOI();


    uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Dungeon);

    EncounterSession.Instance.OnSetDiorama(m_SectionNext, false);
    HudTextManager.Instance.IncrementCounter();

    // When the player count changed, interaction is turned off on the HUD of the character that
    // entered the dungeon. If that character is waiting to respawn, the current player's HUD is
    // used instead.
    if (EncounterSession.Instance.m_ActiveDiorama &&
        EncounterSession.Instance.m_ActiveDiorama.m_PlayerCountChanged)
    {
      CharacterOverworld cowUi =
          GameFlow.Instance.m_DungeonEnterCow;

      if (cowUi.m_WaitForRespawn)
      {
        cowUi = characterOverworldByFID;
      }

      cowUi.m_UIPlayMainHud.SetInteraction(false);
      cowUi.m_UIPlayMainHud.SetOtherInteraction(false);
      cowUi.m_UIPlayMainHud.SetTurnUi(true);
    }

    if (uiStaticMessageHud.Instance.m_StaticMessageOn)
    {
      uiStaticMessageHud.Instance.DisableStaticMessage();
    }

    uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(characterOverworldByFID);

    m_SectionNext.ResetDioramaAssets(false);

    // The end room object is shown only when the dungeon reports the player is in its last room.
    bool lastRoom = miniHexDungeon.IsInLastRoom();
    if (m_SectionNext.m_EndRoom != null)
    {
      m_SectionNext.m_EndRoom.gameObject.SetActive(lastRoom);
    }
    m_SectionNext.InitializeDiorama(EncounterSession.Instance, miniHexDungeon,
        miniHexDungeon.GetCurrentRoom(), lastRoom, false, false, null, true);
    m_StartTime = Time.time;

    // The overlay starts fully covered in the next section's fade colour; UpdateScrolling reduces
    // it.
    if (m_FadeIn)
    {
      m_FadeToColor.enabled = true;
      m_FadeToColor.m_Alpha = 1f;
      m_FadeToColor.m_Color = m_SectionNext.m_FadeColor;
    }

    if (m_DoScroll)
    {
      StartCoroutine(UpdateScrolling());
    }
    else
    {
      GameLogic.Instance.m_DungeonFlow.SendEvent("dontScroll");
    }
  }

  public IEnumerator UpdateScrolling()
  {
    // Both progress values start from the same m_StartTime. The loop runs until both reach 1, so
    // its length is the larger of the two times: with 3 s and 1 s, the fade ends at 1 s and the
    // camera arrives at 3 s.
    float alpha = (Time.time - m_StartTime) / m_ScrollTime;
    float fadeAlpha = (Time.time - m_StartTime) / m_StairFadeTime;

    bool swapRoom = false;

    while (alpha < 1f || fadeAlpha < 1f)
    {
      alpha = (Time.time - m_StartTime) / m_ScrollTime;
      fadeAlpha = (Time.time - m_StartTime) / m_StairFadeTime;

      if (m_FadeIn)
      {
        // Clamped so the alpha stays at 0 while the longer scroll finishes.
        m_FadeToColor.m_Alpha = Mathf.Clamp01(1f - fadeAlpha);
      }

      float smooth = m_ScrollCurve.Evaluate(Mathf.Clamp01(alpha));
      FTKHub.Instance.m_OverlayCamera.transform.position =
          Vector3.Lerp(m_StartPos, m_EndPos, smooth);

      // Done once per scroll, and only when the current section can see the next room. The section
      // being left is moved one more length past the next one: with current at 0 and next at -12,
      // it goes to -24 and stays visible.
      if (!swapRoom &&
          m_SectionCurrent.m_CanSeeNextRoom &&
          alpha >= m_SectionCurrent.m_SwapRoomAt)
      {
        Vector3 pos = m_SectionNext.transform.position;
        pos.z -= m_DungeonRoomLength;
        m_SectionCurrent.transform.position = pos;

        m_SectionCurrent.gameObject.SetActive(true);

        m_SectionCurrent.CleanUpDiorama(false);

        swapRoom = true;
      }

      yield return null;
    }

    // The camera is snapped to m_EndPos because the last Lerp uses the curve value at 1, which
    // need not be 1.
    m_FadeToColor.enabled = false;
    m_FadeIn = false;

    CameraCutManager.Instance.SetPosition(m_EndPos);
    FTKHub.Instance.m_OverlayCamera.transform.position = m_EndPos;

    // UpdateScrolling -> ScrollDone
    GameLogic.Instance.m_DungeonFlow.SendEvent("scrollDone");
  }

  /// <summary>
  /// After the swap, m_SectionNext is the room just left. It is hidden unless its m_CanSeeNextRoom
  /// flag kept it in view beyond the new room.
  /// </summary>
  public void ScrollComplete()
  {
    DioramaDungeon temp = m_SectionCurrent;
    m_SectionCurrent = m_SectionNext;
    m_SectionNext = temp;

    if (!m_SectionNext.m_CanSeeNextRoom)
    {
      m_SectionNext.gameObject.SetActive(false);
    }

    if (m_DoScroll)
    {
      string gotoLabel = string.Empty;
      // Enemy plays "ScrollEnd"; the other listed types play "ScrollEndTrap". Both then move the
      // flow to "waitCameraCut".
      switch (m_EncounterType)
      {
        case MiniHexDungeon.EncounterType.Enemy:
          m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollEnd", null);
          gotoLabel = "waitCameraCut";
          break;

        case MiniHexDungeon.EncounterType.Trap1:
        case MiniHexDungeon.EncounterType.Trap2:
        case MiniHexDungeon.EncounterType.Trap3:
        case MiniHexDungeon.EncounterType.UnlockedChest:
        case MiniHexDungeon.EncounterType.LockedChest:
        case MiniHexDungeon.EncounterType.UnlockedChestMimic:
        case MiniHexDungeon.EncounterType.LockedChestMimic:
        case MiniHexDungeon.EncounterType.RoyalChest:
        case MiniHexDungeon.EncounterType.Door:
        case MiniHexDungeon.EncounterType.Stair:
        case MiniHexDungeon.EncounterType.EmptyRoom:
        case MiniHexDungeon.EncounterType.ExitRoom:
        case MiniHexDungeon.EncounterType.Cleared:
        case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
          m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollEndTrap");
          gotoLabel = "waitCameraCut";
          break;
      }

      // ScrollDone -> waitCameraCut OR CameraCutDone
      GameLogic.Instance.m_DungeonFlow.SendEvent(gotoLabel);
    }
    else
    {
      // Non-scroll path for the mountain top: the prefab diorama and its dungeon pair are hidden,
      // the camera is placed at the diorama start, and then the fade begins.
      m_SectionNext.m_SceneDiorama.m_Prefab.gameObject.SetActive(false);

      DioramaManager.Instance.GetDungeonPair(
              (DioramaDungeon) m_SectionNext.m_SceneDiorama.m_Prefab).gameObject.SetActive(
          false);

      // position the camera at the starting position of the diorama
      OverlayCamera.Instance.GetStartPosition(false);

      // make sure the camera position is set
      // has to be before fade
      OverlayCamera.Instance.ApplyStartPosition();


      StartCoroutine(FadeInMountainTop());
    }
  }

  /// <summary>
  /// If m_StairFadeTime has already passed since StartScrolling, the loop is skipped and the fade
  /// is turned off at once.
  /// </summary>
  private IEnumerator FadeInMountainTop()
  {
    float fadeAlpha = (Time.time - m_StartTime) / m_StairFadeTime;
    while (fadeAlpha < 1f)
    {
      fadeAlpha = (Time.time - m_StartTime) / m_StairFadeTime;
      if (m_FadeIn)
      {
        m_FadeToColor.m_Alpha = 1f - Mathf.Clamp01(fadeAlpha);
      }

      yield return null;
    }

    m_FadeToColor.enabled = false;
    m_FadeIn = false;

    // ScrollDone -> FadeOut
    GameLogic.Instance.m_DungeonFlow.SendEvent("fadeInFinished");
  }

  /// <summary>
  /// Shows the encounter message for the entered room and advances the flow with "gotoComplete",
  /// which is not sent for unhandled types. It then points the dummies at the exit and shifts
  /// everything +z by one room length.
  /// </summary>
  public void FinishScrolling()
  {
    CharacterOverworld characterOverworldByFID =
        FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);

    DioramaDungeon dioramaDungeon =
        EncounterSession.Instance.GetDioramaDungeon();

    bool resetCamera = true;
    bool didCombatThing = false;

    bool sendContinueEvent = true;

    switch (m_EncounterType)
    {
      case MiniHexDungeon.EncounterType.EmptyRoom:
        break;

      case MiniHexDungeon.EncounterType.ExitRoom:
        {
          Debug.LogError("Not handled");
          string exitRoomMessage = FTKHub.Localized<TextMisc>("STR_dungeonExitRoom");
          uiStaticMessageHud.Instance.ShowStaticMessage(exitRoomMessage, string.Empty);
        }

        break;

      // Combat skips the look-at step below, and the low battle music level is chosen here.
      case MiniHexDungeon.EncounterType.Enemy:
        didCombatThing = true;

        GameLogic.Instance.m_DungeonFlow.SendEvent("gotoComplete");

        // hijack the event so we can change the music level
        AudioManager.Instance.StartCombatMusic(AudioManager.BattleLevel.Low);
        break;

      case MiniHexDungeon.EncounterType.Trap1:
      case MiniHexDungeon.EncounterType.Trap2:
      case MiniHexDungeon.EncounterType.Trap3:
        dioramaDungeon.m_ActiveTrap.DisplayStaticMessage();
        break;

      case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
        if (dioramaDungeon.m_DungeonEncounter.m_EncounterObject.m_DungeonMiniEncounterID ==
            GridEditor.FTK_dungeonMiniEncounter.ID.DungeonMerchant)
        {
          AudioManager.Instance.AudioEvent("Play_sfx_dungeon_goblin_merchant_appear", null);
        }

        dioramaDungeon.m_DungeonEncounter.m_EncounterObject.DisplayStaticName();
        dioramaDungeon.m_DungeonEncounter.m_EncounterObject.OnScrollComplete();
        break;

      case MiniHexDungeon.EncounterType.Stair:
        {
          string nextLevelMessage = FTKHub.Localized<TextMisc>("STR_dungeonNextLevel");
          uiStaticMessageHud.Instance.ShowStaticMessage(nextLevelMessage, string.Empty);
        }

        break;

      case MiniHexDungeon.EncounterType.Cleared:
        // nothing happens when we enter a cleared room. just put the start screen up
        break;

      case MiniHexDungeon.EncounterType.Door:
        dioramaDungeon.m_DoorToBash.DisplayStaticMessage();
        break;

      case MiniHexDungeon.EncounterType.UnlockedChest:
      case MiniHexDungeon.EncounterType.LockedChest:
      case MiniHexDungeon.EncounterType.UnlockedChestMimic:
      case MiniHexDungeon.EncounterType.LockedChestMimic:
      case MiniHexDungeon.EncounterType.RoyalChest:
        // m_SectionCurrent is the room just entered, because ScrollComplete has already swapped
        // the sections.
        EncounterChest encounterChest =
            (EncounterChest) m_SectionCurrent.m_EncounterProps;
        encounterChest.DisplayStaticMessage(m_EncounterType, false);

        break;

      default:
        Debug.LogError("Handle case " + m_EncounterType);
        sendContinueEvent = false;
        break;
    }

    if (sendContinueEvent)
    {
      GameLogic.Instance.m_DungeonFlow.SendEvent("gotoComplete");
    }

    if (resetCamera)
    {
      EncounterSession.Instance.InitPlayerDummiesForCombat(false);
      if (!didCombatThing)
      {
        EncounterSession.Instance.LookAtAllPlayerDummies(m_SectionCurrent.m_ExitTarget);
      }
    }

    // Continuing the example from m_DungeonRoomLength: the entered room moves from -12 to 0, and
    // the room left moves from 0 to 12, or from -24 to -12 if it was swapped ahead.
    m_SectionCurrent.transform.position += new Vector3(0f, 0f, m_DungeonRoomLength);
    m_SectionNext.transform.position += new Vector3(0f, 0f, m_DungeonRoomLength);

    // this is messed up with the snow mountain big ol packages
    // if we're coming from a regular dungeon, it's fine.
    // but when we changed the pickup, it gets messed up
    m_SectionNext.CleanUpDiorama(false);

    // set the pickups back one room length. they are kinda messed up
    switch (m_EncounterType)
    {
      case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
        m_SectionCurrent.m_DungeonEncounter.m_EncounterObject.transform.position
            += new Vector3(0f, 0f, m_DungeonRoomLength);
        break;

      case MiniHexDungeon.EncounterType.UnlockedChest:
      case MiniHexDungeon.EncounterType.LockedChest:
      case MiniHexDungeon.EncounterType.UnlockedChestMimic:
      case MiniHexDungeon.EncounterType.LockedChestMimic:
      case MiniHexDungeon.EncounterType.RoyalChest:
        m_SectionCurrent.m_EncounterProps.transform.position
            += new Vector3(0f, 0f, m_DungeonRoomLength);
        break;
    }

    // Dummies and the overlay camera move by the same amount, so the view does not jump when the
    // rooms shift.
    foreach (CharacterDummy mDummy in
        EncounterSession.Instance.m_Dummies.Values)
    {
      mDummy.transform.position += new Vector3(0f, 0f, m_DungeonRoomLength);
    }

    OverlayCamera.Instance.transform.position += new Vector3(0f, 0f, m_DungeonRoomLength);
  }

  public void TransitionComplete()
  {
    EncounterSession.Instance.DungeonScrollComplete();
  }

  /// <summary>
  /// Starts the stair exit: the "ScrollToStair" cut plays while the overlay fades from transparent
  /// to the next section's colour.
  /// </summary>
  public void ScrollToDarkness()
  {
    m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollToStair");


    m_FadeToColor =
        FTKHub.Instance.m_OverlayCamera.GetComponent<FadeToColor>();

    m_FadeToColor.m_Alpha = 0f;
    m_FadeToColor.m_Color = m_SectionNext.m_FadeColor;
    
    m_FadeToColor.enabled = true;
    StartCoroutine(FadeToBlack());
  }

  /// <summary>
  /// Runs for at least m_StairFadeTime and keeps going while a camera cut is still running, holding
  /// the alpha at 1 once the fade time is past.
  /// </summary>
  public IEnumerator FadeToBlack()
  {
    float startTime = Time.time;
    while ((Time.time - startTime < m_StairFadeTime) || CameraCutManager.IsCameraCutRunning)
    {
      float alpha = Mathf.Clamp01((Time.time - startTime) / m_StairFadeTime);
      m_FadeToColor.m_Alpha = alpha;

      yield return null;
    }

    // Marks the next scroll to begin opaque and fade in.
    GameLogic.Instance.m_DungeonScroller.m_FadeIn = true;

    // FadeToDarkness -> FadePause
    GameLogic.Instance.m_DungeonFlow.SendEvent("fadeOutFinished");
  }

  /// <summary>
  /// Stops the dungeon flow. Only the owner of the current character sends the cleared-room RPC and
  /// the "stairEncounter" event.
  /// </summary>
  public void StairAnotherEncounter()
  {
    // we're in a stair encounter and we're clearing the room
    GameLogic.Instance.m_DungeonFlow.enabled = false;

    if (GameLogic.Instance.GetCurrentCOW().IsOwner)
    {
      CharacterOverworld cowBase =
          GameLogic.Instance.GetCurrentCOW();

      MiniHexDungeon m_HexLand =
          (MiniHexDungeon) cowBase.m_HexLand.GetPOI();

      m_HexLand.RPCAllSelf("ClearedRoom", null);

      GameLogic.Instance.GetCurrentCOW().m_TurnEngage.SendEvent("stairEncounter");
    }
  }

  /// <summary>
  /// Puts the camera at the current section's "ScrollStart" target and removes its pitch by looking
  /// along its horizontal forward. It shows the room instead of the stair in the next section,
  /// waits m_StairPauseTime, then fades from the current section's colour back to clear.
  /// </summary>
  public IEnumerator StairPause()
  {
    Transform camTran = FTKHub.Instance.m_OverlayCamera.transform;
    Vector3 pos = m_SectionCurrent.GetCameraShotManager().GetTarget(
        "ScrollStart").position;
    camTran.position = pos;

    camTran.LookAt(camTran.position + new Vector3(camTran.forward.x, 0f, camTran.forward.z));

    m_SectionNext.m_Stair.gameObject.SetActive(false);
    m_SectionNext.m_Room.gameObject.SetActive(true);

    float startTime = Time.time;
    while (Time.time - startTime < m_StairPauseTime)
    {
      yield return null;
    }

    startTime = Time.time;
    m_FadeToColor.m_Color = m_SectionCurrent.m_FadeColor;
    while (Time.time - startTime < m_StairFadeTime)
    {
      float alpha = Mathf.Clamp01((Time.time - startTime) / m_StairFadeTime);
      m_FadeToColor.m_Alpha = 1f - alpha;

      yield return null;
    }

    m_FadeToColor.enabled = false;

    GameLogic.Instance.m_DungeonFlow.SendEvent("fadeInFinished");
  }

  /// <summary>
  /// Turns off the fog set by EnableFog, cleans up whichever sections still exist and returns the
  /// tracker HUD to overworld mode.
  /// </summary>
  public void DungeonExit()
  {
    RenderSettings.fog = false;

    if (m_SectionCurrent)
    {
      m_SectionCurrent.CleanUpDiorama(false);
    }
    if (m_SectionNext)
    {
      m_SectionNext.CleanUpDiorama(false);
    }

    uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Overworld);
  }

  public void PlayTrapAnimation(FTKPlayerID _player)
  {
    Debug.LogError("PlayTrapAnimation Error");
  }

  public void DoorOpenProceed()
  {
    // tell server to advance the character
    EncounterSessionMC.Instance.RPC("EncounterFinished", true, false);
  }

  /// <summary>
  /// Waits each frame until layer 0 of the door animator is in the "reset" state, then sets the
  /// "reset" trigger.
  /// </summary>
  private IEnumerator UpdateDoorOpen()
  {
    while (!m_SectionCurrent.m_Door.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("reset"))
    {
      yield return null;
    }

    m_SectionCurrent.m_Door.m_Animator.SetTrigger("reset");
  }
}

/*
 * Builds and tears down the visible props of a dungeon room diorama, on top of the DioramaIndoor
 * base. Awake binds each trap to this diorama and fills in default ambient start and stop sounds.
 * ResetDioramaAssets hides the doors, stair, room, end room, end stairs and exit, and cleans up
 * the traps. InitializeDiorama then shows only what the room's encounter type needs, may start a
 * camera cut, and fires the finish event. m_DoorToBash carries the door chosen during
 * initialization to later door-bash handling, and CleanUpDiorama cleans up the traps and resets
 * the dungeon encounter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DioramaDungeon : DioramaIndoor {

  public bool m_CanSeeNextRoom = false;

  public float m_SwapRoomAt = 0.5f;

  /// <summary>
  /// Awake and ResetDioramaAssets skip a null door, but the Door case of InitializeDiorama uses
  /// whichever door the room's context selects without a check, so that door must be assigned.
  /// </summary>
  public DungeonDoor m_Door;
  public DungeonDoor m_BossDoor;
  /// <summary>
  /// ResetDioramaAssets hides each frame together with its door without a null check, so a frame
  /// must be set whenever its door is.
  /// </summary>
  public Transform m_DoorFrame;
  public Transform m_BossDoorFrame;
  public Transform m_Stair;
  /// <summary>
  /// Nothing in this class checks m_Room for null, and most room types switch it on, so it is a
  /// required reference.
  /// </summary>
  public Transform m_Room;
  public Transform m_EndRoom;
  public Transform m_EndStairs;
  public Transform m_ExitAsset;
  /// <summary>
  /// Awake, CleanUpDiorama and ResetDioramaAssets all iterate this map, so it must exist before
  /// Awake; encounter types without an entry only log in Prepare.
  /// </summary>
  public Dictionary<MiniHexDungeon.EncounterType, DungeonTrap> m_Traps;


  /// <summary>
  /// Set in InitializeDiorama to m_BossDoor for boss-door rooms and to m_Door otherwise.
  /// </summary>
  [HideInInspector]
  public DungeonDoor m_DoorToBash;
  [HideInInspector]
  public DungeonTrap m_ActiveTrap;

  /// <summary>
  /// Each trap gets this diorama and its own encounter type before any room is initialized.
  /// </summary>
  protected override void Awake() {
    foreach (KeyValuePair<MiniHexDungeon.EncounterType, DungeonTrap> entry in m_Traps) {
      entry.Value.Setup(this, entry.Key);
    }

    //make sure sound events are defined
    if (m_StartSoundEvent == null || m_StartSoundEvent.m_EventID == 0) {
      m_StartSoundEvent = new AkEventID();
      m_StartSoundEvent.m_WorkUnitPath = string.Empty;
      m_StartSoundEvent.m_EventID = (int)AK.EVENTS.PLAY_AMB_INT_DUNGEON_INT_LP_ST;
    }
    if (m_StopSoundEvent == null || m_StopSoundEvent.m_EventID == 0) {
      m_StopSoundEvent = new AkEventID();
      m_StopSoundEvent.m_WorkUnitPath = string.Empty;
      m_StopSoundEvent.m_EventID = (int)AK.EVENTS.STOP_AMB_INT_DUNGEON_INT_LP_ST;
    }

    // Moves these props to their parent's origin so every room starts from the same layout;
    // ResetPosition skips unassigned ones.
    ResetPosition(m_Door);
    ResetPosition(m_BossDoor);
    ResetPosition(m_Stair);
    ResetPosition(m_EndRoom);
  }

  /// <summary>
  /// Unity's bool conversion on the component skips both null and destroyed references.
  /// </summary>
  void ResetPosition(Component _c) {
    if(_c)
      _c.transform.localPosition = Vector3.zero;
  }

  /// <summary>
  /// Runs the base cleanup first, then resets every trap, then resets the dungeon encounter with
  /// the same soft-transition flag.
  /// </summary>
  public override void CleanUpDiorama(bool _softTransition) {
    base.CleanUpDiorama(_softTransition);

    foreach (DungeonTrap instance in m_Traps.Values) {
      instance.TrapCleanup();
    }

    if (m_DungeonEncounter)
      m_DungeonEncounter.ResetDungeonEncounter(_softTransition);
  }

  /// <summary>
  /// An encounter type with no trap in m_Traps only logs a message, so a missing trap does not stop
  /// the room from initializing.
  /// </summary>
  public void Prepare(MiniHexDungeon.EncounterType _type) {
    if (m_Traps.ContainsKey(_type))
      m_Traps[_type].Prepare();
    else
      Debug.LogFormat("trap {0} not defined", _type);
  }

  /// <summary>
  /// Hides every optional prop so that InitializeDiorama can switch on only the ones the next room
  /// needs.
  /// </summary>
  public override void ResetDioramaAssets(bool _softTransition) {
    base.ResetDioramaAssets(_softTransition);

    if (m_Door) {
      m_Door.gameObject.SetActive(false);
      m_DoorFrame.gameObject.SetActive(false);
    }

    if (m_BossDoor) {
      m_BossDoor.gameObject.SetActive(false);
      m_BossDoorFrame.gameObject.SetActive(false);
    }

    if (m_Stair)
      m_Stair.gameObject.SetActive(false);

    m_Room.gameObject.SetActive(false);

    if (m_EndRoom)
      m_EndRoom.gameObject.SetActive(false);

    if (m_EndStairs != null)
      m_EndStairs.gameObject.SetActive(false);


    if (m_ExitAsset)
      m_ExitAsset.gameObject.SetActive(false);

    foreach (DungeonTrap instance in m_Traps.Values) {
      instance.TrapCleanup();
    }
  }

  /// <summary>
  /// Used by the mini-encounter, empty-room and chest cases of InitializeDiorama.
  /// </summary>
  public override string GetEncounterCameraCutName() {
    return "ScrollEndTrap";
  }

  /// <summary>
  /// Dummies are set up first, a resumed session can return early, then the switch shows the props
  /// for the room type. _finishEvent is called at the end unless a camera cut was handed it.
  /// </summary>
  public override void InitializeDiorama(EncounterSession _encounterSession, MiniHexInfo _sourcePOI, MiniHexDungeon.RoomInfo _room, bool _isLastRoom, bool _softTransition, bool _snapStartCameraPos, ISessionEvent _finishEvent, bool _dungeonScroller) {
    _initForEncounter(_encounterSession.m_Players.Length, _room.m_EncounterObjects.Count);

    // new initialization 
    if (!_dungeonScroller) {
      _encounterSession.CleanupEnemyDummyAvatars(_softTransition);
      bool isScroll = _softTransition;
      if (_room.m_Type == MiniHexDungeon.EncounterType.EmptyRoom) isScroll = false; // Scroll does not trigger
      _encounterSession.InitPlayerDummiesForCombat(isScroll); //should init as scroll as these are already displayed in camera cut FromScroll to DungeonEmpty
    }

    // On the first encounter after a resume, when the fake empty room already exists, only the
    // stair or the room is shown. The switch and _finishEvent are both skipped on this path.
    if (_encounterSession.m_IsFirstEncounterAfterResume && _encounterSession.m_IsFakeEmptyGeneratedAlready) {
      if (_room.m_Type == MiniHexDungeon.EncounterType.Stair && m_Stair != null) {
        m_Stair.gameObject.SetActive(true);
      } else {
        m_Room.gameObject.SetActive(true);
      }
      return;
    }


    // For these two subclasses the room is not switched on in the mini-encounter case, and the
    // stair is not switched on in the stair case.
    bool displayRoomInitiallyOff = this is DioramaDungeonHarazuel || this is DioramaDungeonHarazuel2;

    // Cleared when _finishEvent goes to the camera cut, so the event is not also called at the
    // end.
    bool callFinish = true;
    switch (_room.m_Type) {
      case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
        // The first encounter object name is parsed case-insensitively, and an unknown name yields
        // ID.None. The room must list at least one encounter object.
        m_DungeonEncounter.Initialize(this, GridEditor.FTK_dungeonMiniEncounter.GetEnum(_room.m_EncounterObjects[0]), _sourcePOI, _room, _softTransition);

        if (!displayRoomInitiallyOff) m_Room.gameObject.SetActive(true);

        if (!_dungeonScroller) { //if dungeon scroller, we should not do the cutscene here
          callFinish = false;
          CameraCutManager.Instance.PlayCameraCutSequence(GetEncounterCameraCutName(), _finishEvent, false);
        }
        break;
      case MiniHexDungeon.EncounterType.ExitRoom:
        m_ExitAsset.gameObject.SetActive(true);
        m_Room.gameObject.SetActive(true);
        break;
      case MiniHexDungeon.EncounterType.EmptyRoom:
        // This cut gets a null finish event, so callFinish stays true and _finishEvent fires
        // immediately at the end.
        if (!_dungeonScroller) { //if dungeon scroller, we should not do the cutscene here
          CameraCutManager.Instance.PlayCameraCutSequence(GetEncounterCameraCutName(), null, false);
        }
        m_Room.gameObject.SetActive(true);
        break;
      case MiniHexDungeon.EncounterType.Enemy:
        // Every existing enemy dummy is told its combat is over before new enemy dummies are built
        // from the room's encounter objects.
        foreach (GameObject dummyObj in FTKHub.Instance.m_Dummies) {
          EnemyDummy dummy = dummyObj.GetComponent<EnemyDummy>();
          if (dummy) 
            dummy.CombatFinished();
        }
        string[] encounters = FTKUtil.ListToArray<string>(_room.m_EncounterObjects);
        _encounterSession.InitEnemyDummiesForCombat(encounters, false, _softTransition); //when entering enemy room, we should transition to combat
        
        m_Room.gameObject.SetActive(true);
        break;
      // The room itself is not switched on here, so a stair room shows only m_Stair.
      case MiniHexDungeon.EncounterType.Stair:
        if(!displayRoomInitiallyOff) {
          if (m_Stair)
            m_Stair.gameObject.SetActive(true);
          else
            Debug.LogError("This dungeon has no stair");
        }
        break;
      case MiniHexDungeon.EncounterType.Door:
        //store which door we should be bashing
        if (_room.m_Context == (int)GridEditor.FTK_dungeonMiniRoom.RoomType.bossDoor) {
          m_DoorToBash = m_BossDoor;
        } else {
          m_DoorToBash = m_Door;
        }

        // The bashed door is started in its animator's "Start" state.
        m_Room.gameObject.SetActive(true); //sideroom is not the one containg door, but we want that in dungeon it
        m_DoorToBash.gameObject.SetActive(true);
        m_DoorToBash.m_Animator.Play("Start");
        break;

      case MiniHexDungeon.EncounterType.UnlockedChest:
      case MiniHexDungeon.EncounterType.LockedChest:
      case MiniHexDungeon.EncounterType.UnlockedChestMimic:
      case MiniHexDungeon.EncounterType.LockedChestMimic:
      case MiniHexDungeon.EncounterType.RoyalChest:
        if (!_dungeonScroller) { //if dungeon scroller, we should not do the cutscene here
          callFinish = false;
          CameraCutManager.Instance.PlayCameraCutSequence(GetEncounterCameraCutName(), _finishEvent, false);
        }

        //get chest type
        GridEditor.FTK_treasureChests.ID chestType = GridEditor.FTK_treasureChests.ID.None;

        try {
          chestType = (GridEditor.FTK_treasureChests.ID)Enum.Parse(typeof(GridEditor.FTK_treasureChests.ID), _room.m_EncounterObjects[0]);
        } catch (ArgumentException) {
          chestType = GridEditor.FTK_treasureChests.ID.treasureA;
        }

        GridEditor.FTK_treasureChestSkins.ID skin = GridEditor.FTK_treasureChestsDB.Get(chestType).m_Skin;

        // The skin comes from the chest table row for the parsed type, and the chest is spawned at
        // the default enemy target.
        SpawnChest(this, skin, _room.m_Type, GetDefaultEnemyTarget(), _softTransition);

        m_Room.gameObject.SetActive(true);
        break;

      // The room is shown, then Prepare readies the trap registered for this trap type.
      case MiniHexDungeon.EncounterType.Trap1:
      case MiniHexDungeon.EncounterType.Trap2:
      case MiniHexDungeon.EncounterType.Trap3:
        m_Room.gameObject.SetActive(true);
        Prepare(_room.m_Type);
        break;
    }

    // The end room is added on the last room whatever its type.
    if (_isLastRoom && m_EndRoom)
      m_EndRoom.gameObject.SetActive(_isLastRoom);

    if (callFinish && _finishEvent != null)
      _finishEvent.Call();
  }

}

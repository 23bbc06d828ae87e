/*
 * Manages the character's backpack and answers networked dungeon and encounter events. Single-item
 * add and remove keep character modifiers in step for entries flagged m_BackpackEquip in either
 * the items table or the weapon-stats table. The bulk helpers walk both tables, filter the entries
 * and then refresh the quick-item HUD once. The RPC handlers read shared EncounterSession and
 * diorama state, and owner checks decide which client runs the inventory or skill-test work.
 * Nested helpers animate gear back onto a revived dummy and queue movement RPCs so that only one
 * walk runs at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using GridEditor;
using System;
using System.Linq;
using Newtonsoft.Json;

//-----------------------------------------------------------------------------
// CharacterOverworld
//-----------------------------------------------------------------------------
public partial class CharacterOverworld : FTKNetworkNonMC
  {
    /// <summary>
    /// Adds exactly one unit, refreshes the quick items, and then applies the backpack modifier
    /// when the ID's entry is flagged m_BackpackEquip. Floating text appears only when _hud is true
    /// and the ID is neither unarmed nor None.
    /// </summary>
    [PunRPC]
    public void AddItemToBackpackRPC(FTK_itembase.ID _item, bool _hud)
    {
      m_PlayerInventory.m_ContainerBackpack.Add(_item, 1);
      m_UIPlayMainHud.RepopQuickItems();
      #region Character modifier / stats
        // The items table is checked first and the else-if skips the weapon table, so an ID
        // present in both gets at most one modifier call.
        if (FTK_itemsDB.GetDB().IsContain(_item) && FTK_itemsDB.GetDB().GetEntry(_item).m_BackpackEquip)
        {
          AddOrRemoveCharacterModifier(_item, true);
        }
        else
        if (FTK_weaponStats2DB.GetDB().IsContain(_item) && FTK_weaponStats2DB.GetDB().GetEntry(_item).m_BackpackEquip)
        {
          AddOrRemoveCharacterModifier(_item, true);
        }
      #endregion
      // Only the owning client raises the hub event, and the null-conditional skips the call when
      // nothing is registered.
      if (IsOwner)
      {
        FTKHub.Instance.m_CallEventsByName?.Invoke("oncowinvadd", null);
      }
      if (_hud && _item != FTK_itembase.ID.unarmed && _item != FTK_itembase.ID.None)
      {
        FTK_itembase item = FTK_itemsDB.GetDB().GetEntry(_item);
        // Not every ID has an entry in the items table, so a missing entry falls back to the
        // weapon-stats table before giving up on the text.
        if (item == null)
        {
          item = FTK_weaponStats2DB.GetDB().GetEntry(_item);
        }
        if (item != null)
        {
          string txt = "+" + item.GetLocalizedName();
          // If the overworld camera is on, the text spawns on this character; otherwise it goes to
          // the current combat dummy, and nothing shows when there is none.
          if (OverworldCamera.Instance.m_Camera.enabled)
          {
            this.SpawnHudTextRPC(txt, string.Empty);
          }
          else if (m_CurrentDummy)
          {
            m_CurrentDummy.SpawnHudTextRPC(txt, string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
          }
        }
      }
    }

    /// <summary>
    /// Remove an item from the backpack.
    /// </summary>
    /// <param name="_item">Item.</param>
    public void RemoveItemFromBackpack(FTK_itembase.ID _item)
    {
      // The table checks below repeat the add RPC's conditions and order, so removing an item
      // calls the modifier removal exactly when adding it called the apply.
      RemoveItem(PlayerInventory.ContainerID.Backpack, _item, false);
      #region Character modifier / stats
        if (FTK_itemsDB.GetDB().IsContain(_item) && FTK_itemsDB.GetDB().GetEntry(_item).m_BackpackEquip)
        {
          AddOrRemoveCharacterModifier(_item, false);
        }
        else if (FTK_weaponStats2DB.GetDB().IsContain(_item) && FTK_weaponStats2DB.GetDB().GetEntry(_item).m_BackpackEquip)
        {
          AddOrRemoveCharacterModifier(_item, false);
        }
      #endregion
      if (IsOwner)
      {
        FTKHub.Instance.m_CallEventsByName?.Invoke("oncowinvremove", null);
      }
    }

    /// <summary>
    /// Adds all items to backpack.
    /// </summary>
    public void AddAllItemsToBackpack()
    {
      // ObjectType.none works as a wildcard in the type filter, so every droppable, non-debug
      // entry is added.
      AddAllItemsOfTypeToBackpack(FTK_itembase.ObjectType.none);
    }


    /// <summary>
    /// Adds all items of the given pType to backpack. 
    /// </summary>
    /// <param name="pType">Type of object to add</param>
    public void AddAllItemsOfTypeToBackpack(FTK_itembase.ObjectType pType)
    {
      FTK_itemsDB itemsDB = TableManager.Instance.Get<FTK_itemsDB>();
      FTK_weaponStats2DB weaponStatsDB = TableManager.Instance.Get<FTK_weaponStats2DB>();

      for (int i = 0; i < itemsDB.GetCount(); ++i)
      {
        string itemName = itemsDB.GetID(i);
        FTK_itembase item = itemsDB.GetEntryByStringID(itemName);
        // With pType none, CheckType is true for every entry; with any other type, only entries
        // whose m_ObjectType equals it pass.
        bool CheckType = pType != FTK_itembase.ObjectType.none ? item.m_ObjectType == pType : true;
        if (CheckType && item.m_Dropable && !item.m_FilterDebug)
        {
          // The table's string ID is turned into the enum ID that the backpack takes.
          FTK_itembase.ID enumItem = FTK_itembase.GetEnum(itemName);
          // HUD text is off for bulk adds, and the quick items are rebuilt once after both loops
          // rather than once per entry.
          AddItemToBackpack(enumItem, false);
        }
      }
      // The weapon-stats table is scanned with the same filter, so weapons count as well as plain
      // items.
      for (int i = 0; i < weaponStatsDB.GetCount(); ++i)
      {
        string itemName = weaponStatsDB.GetID(i);
        FTK_itembase item = weaponStatsDB.GetEntryByStringID(itemName);
        bool CheckType = pType != FTK_itembase.ObjectType.none ? item.m_ObjectType == pType : true;
        if (CheckType && item.m_Dropable && !item.m_FilterDebug)
        {
          FTK_itembase.ID enumItem = FTK_itembase.GetEnum(itemName);
          AddItemToBackpack(enumItem, false);
        }
      }
      m_UIPlayMainHud.RepopQuickItems();
      // Only the owner raises the hub event, once for the whole batch.
      if (IsOwner)
      {
        FTKHub.Instance.m_CallEventsByName?.Invoke("oncowinvremove", null);
      }
    }

    /// <summary>
    /// Adds all DLC items to backpack.
    /// </summary>
    /// <param name="pDLC">ID of DLC</param>
    public void AddAllDLCItemsToBackpack(FTK_dlc.ID pDLC)
    {
      FTK_itemsDB itemsDB = TableManager.Instance.Get<FTK_itemsDB>();
      FTK_weaponStats2DB weaponStatsDB = TableManager.Instance.Get<FTK_weaponStats2DB>();

      for (int i = 0; i < itemsDB.GetCount(); ++i)
      {
        string itemName = itemsDB.GetID(i);
        FTK_itembase item = itemsDB.GetEntryByStringID(itemName);
        // An entry qualifies only if it is droppable, belongs to the requested DLC and is not
        // debug-filtered.
        if ((item.m_Dropable) && (item.m_DLC == pDLC) && !item.m_FilterDebug)
        {
          FTK_itembase.ID enumItem = FTK_itembase.GetEnum(itemName);
          AddItemToBackpack(enumItem, false);
        }
      }
      for (int i = 0; i < weaponStatsDB.GetCount(); ++i)
      {
        string itemName = weaponStatsDB.GetID(i);
        FTK_itembase item = weaponStatsDB.GetEntryByStringID(itemName);
        if ((item.m_Dropable) && (item.m_DLC == pDLC) && !item.m_FilterDebug)
        {
          FTK_itembase.ID enumItem = FTK_itembase.GetEnum(itemName);
          AddItemToBackpack(enumItem, false);
        }
      }
      m_UIPlayMainHud.RepopQuickItems();
      if (IsOwner)
      {
        FTKHub.Instance.m_CallEventsByName?.Invoke("oncowinvremove", null);
      }
    }

    /// <summary>
    /// Adds all consumable items to backpack.
    /// </summary>
    /// <param name="pCount">Add x item per type</param>
    public void AddAllConsumablesToBackpack(int pCount)
    {
      FTK_itemsDB itemsDB = TableManager.Instance.Get<FTK_itemsDB>();
      FTK_weaponStats2DB weaponStatsDB = TableManager.Instance.Get<FTK_weaponStats2DB>();

      for (int i = 0; i < itemsDB.GetCount(); ++i)
      {
        string itemName = itemsDB.GetID(i);
        FTK_itembase item = itemsDB.GetEntryByStringID(itemName);
        // An entry must be droppable, usable and not debug-filtered.
        if (item.m_Dropable && item.m_Useable && !item.m_FilterDebug)
        {
          FTK_itembase.ID enumItem = FTK_itembase.GetEnum(itemName);
          // Each qualifying entry is added pCount times, so 10 qualifying entries with pCount 3
          // make 30 add calls. A pCount of zero or less adds nothing.
          for (int p = 0; p < pCount; p++)
          {
            AddItemToBackpack(enumItem, false);
          }
        }
      }
      for (int i = 0; i < weaponStatsDB.GetCount(); ++i)
      {
        string itemName = weaponStatsDB.GetID(i);
        FTK_itembase item = weaponStatsDB.GetEntryByStringID(itemName);
        if (item.m_Dropable && item.m_Useable && !item.m_FilterDebug)
        {
          FTK_itembase.ID enumItem = FTK_itembase.GetEnum(itemName);
          for (int p = 0; p < pCount; p++)
          {
            AddItemToBackpack(enumItem, false);
          }
        }
      }
      m_UIPlayMainHud.RepopQuickItems();
      if (IsOwner)
      {
        FTKHub.Instance.m_CallEventsByName?.Invoke("oncowinvremove", null);
      }
    }

    /// <summary>
    /// Dispatches on the slot name, and an unknown name does nothing. DoorBash and TrapProceed
    /// compute the skill test on every receiving client. TrapDisarm and MiniEncounter play the
    /// item-use animation everywhere but compute only on the owner.
    /// </summary>
    [PunRPC]
    public void StartDungeonSlots(string _slot)
    {
      if (_slot == "DoorBash")
      {
        DungeonDoor door = EncounterSession.Instance.GetDioramaDungeon().m_DoorToBash.GetComponent<DungeonDoor>();
        // The door chooses the slot output for this character, and that output entry supplies the
        // tested skill and the slot amount.
        FTK_slotOutput.ID doorOutputID = door.GetDoorBashOutput(this);
        FTK_slotOutput slotOutput = FTK_slotOutputDB.GetDB().GetEntry(doorOutputID);
        FTKUI.Instance.m_PlayerSlots.ComputeSkillTestResults(this, slotOutput.m_TestSkill, SlotSystemBase.SlotType.doorbash, slotOutput.m_SlotAmount);
      }
      else if (_slot == "TrapProceed")
      {
        // The active trap in the dungeon diorama decides the proceed output for this character.
        FTK_slotOutput.ID trapOutputID = EncounterSession.Instance.GetDioramaDungeon().m_ActiveTrap.GetProceedOutput(this);

        FTK_slotOutput slotOutput = FTK_slotOutputDB.GetDB().GetEntry(trapOutputID);
        FTKUI.Instance.m_PlayerSlots.ComputeSkillTestResults(this, slotOutput.m_TestSkill, SlotSystemBase.SlotType.trapproceed, slotOutput.m_SlotAmount);
      }
      else if (_slot == "TrapDisarm")
      {
        m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.ItemUse);
        if (IsOwner)
        {
          FTK_slotOutput.ID trapOutputID = EncounterSession.Instance.GetDioramaDungeon().m_ActiveTrap.GetDisarmOutput(this);
          FTK_slotOutput slotOutput = FTK_slotOutputDB.GetDB().GetEntry(trapOutputID);
          FTKUI.Instance.m_PlayerSlots.ComputeSkillTestResults(this, slotOutput.m_TestSkill, SlotSystemBase.SlotType.trapdisarm, slotOutput.m_SlotAmount);
        }
      }
      else if (_slot == "MiniEncounter")
      {
        m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.ItemUse);
        if (IsOwner)
        {
          // The mini-encounter ID comes from the first encounter object's string name, so
          // m_EncounterObjects must hold at least one entry.
          FTK_dungeonMiniEncounter.ID encounterID = FTK_dungeonMiniEncounter.GetEnum(EncounterSession.Instance.m_EncounterObjects[0]);
          FTK_dungeonMiniEncounter entry = FTK_dungeonMiniEncounterDB.GetDB().GetEntry(encounterID);
          // The encounter entry's m_SlotRoll selects the slot output that gives the skill and the
          // amount.
          FTK_slotOutput so = FTK_slotOutputDB.GetDB().GetEntry(entry.m_SlotRoll);
          FTKUI.Instance.m_PlayerSlots.ComputeSkillTestResults(this, so.m_TestSkill, SlotSystemBase.SlotType.dungeonminiencounter, so.m_SlotAmount);
        }
      }
    }

    [PunRPC]
    public void PartyHeal()
    {
      // Other clients receive this RPC but do nothing, so the heal runs only once.
      if (IsOwner)
      {
        DoPartyHeal();
      }
    }

    [PunRPC]
    public void PartyRest()
    {
      // As with the heal, only the owning client performs the rest.
      if (IsOwner)
      {
        DoPartyRest();
      }
    }

    [PunRPC]
    public void IdentifyChest()
    {
      // Only the owner uses up an identify scroll from the backpack, while every client plays the
      // animation and identifies the chest prop.
      if (IsOwner)
      {
        FTKItemName.FTKItem.Get(FTK_itembase.ID.scrollidentify).OnUse(this, m_PlayerInventory.m_ContainerBackpack.m_ID);
      }
      m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.ItemUse);
      // The active diorama's props must be an EncounterChest, and anything else only logs an
      // error.
      if (EncounterSession.Instance.m_ActiveDiorama.m_EncounterProps is EncounterChest)
      {
        EncounterChest encChest = (EncounterChest)EncounterSession.Instance.m_ActiveDiorama.m_EncounterProps;
        encChest.IdentifyChest();
      }
      else
      {
        Debug.LogError("NO CHEST, CHECK CODE");
      }
    }

    [PunRPC]
    public void EncounterOpen()
    {
      // Passes this character's player ID to the active diorama.
      EncounterSession.Instance.m_ActiveDiorama.EncounterOpen(m_FTKPlayerID);
    }

    [PunRPC]
    public void DoorOpen(bool _success, bool _isBash)
    {
      // The active diorama must be a DioramaDungeon, and the cast throws otherwise. Success opens
      // the door and passes the bash flag along; failure has the door damage this character's
      // current dummy.
      if (_success)
      {
        DioramaDungeon dunDia = (DioramaDungeon)EncounterSession.Instance.m_ActiveDiorama;
        dunDia.m_DoorToBash.DoorOpen(this, _isBash);
      }
      else
      {
        DioramaDungeon dunDia = (DioramaDungeon)EncounterSession.Instance.m_ActiveDiorama;
        dunDia.m_DoorToBash.GetComponent<DungeonDoor>().DamagePlayer(m_CurrentDummy);
      }
    }

    [PunRPC]
    public void DisarmTrap(bool _success, bool _isDestroy)
    {
      // There are three outcomes. A destroy success uses up the item and runs the destroy
      // sequence, a plain success disarms the diorama's trap, and a failure sets the trap off on
      // this player's dummy.
      if (_success)
      {
        if (_isDestroy)
        {
          if (IsOwner)
          {
            // The destroy path expects the character to carry conGolfwaxit. The owner uses it and
            // then finishes the use, so the item's usage completes.
            if (this.HasInventoryItem(FTK_itembase.ID.conGolfwaxit))
            {
              FTKItemName.FTKItem golf = FTKItemName.FTKItem.Get(FTK_itembase.ID.conGolfwaxit);
              golf.OnUse(this, m_PlayerInventory.m_ContainerBackpack.m_ID);
              golf.UsingFinished(true, false, false);
            }
            else
            {
              Debug.LogError("DisarmTrap Error");
            }
          }
          // The trap to destroy is read from DungeonScroller's current section, not the diorama,
          // and its coroutine runs on this component.
          if (DungeonScroller.Instance.m_SectionCurrent.m_ActiveTrap)
          {
            StartCoroutine(DungeonScroller.Instance.m_SectionCurrent.m_ActiveTrap.DestroyTrapSequence());
          }
          else
          {
            Debug.LogError("NO TRAP, CHECK CODE");
          }
        }
        else
        {
          DioramaDungeon dunDia = (DioramaDungeon)EncounterSession.Instance.m_ActiveDiorama;
          dunDia.m_ActiveTrap.DisarmTrap();
        }
      }
      else
      {
        // The dummy is looked up by this character's player ID, which must be a valid key or index
        // in the session's dummies.
        CharacterDummy dummy = EncounterSession.Instance.m_Dummies[m_FTKPlayerID];
        DioramaDungeon dunDia = (DioramaDungeon)EncounterSession.Instance.m_ActiveDiorama;
        dunDia.m_ActiveTrap.Activate(dummy, true);
      }
    }

    /// <summary>
    /// These statics are not readonly. The vector forms are computed once from the float values at
    /// type initialization, so changing a float later leaves its vector stale. With the current
    /// values, SCALE_INVISIBLE_VEC is (0.001, 0.001, 0.001).
    /// </summary>
    public static float SCALE_INVISIBLE = 0.001f;
    public static float SCALE_TINY = 0.35f;
    public static Vector3 SCALE_INVISIBLE_VEC = Vector3.one * SCALE_INVISIBLE;
    public static Vector3 SCALE_TINY_VEC = Vector3.one * SCALE_TINY;
    #region Helper Classes
    /// <summary>
    /// Orders hits by distance, ascending. It reads .Value on both arguments, so a null entry
    /// throws and callers must pass only hits that have values.
    /// </summary>
    private static int CompareHitDistance(RaycastHit? x, RaycastHit? y)
    {
      return x.Value.distance.CompareTo(y.Value.distance);
    }
    /// <summary>
    /// A plain data holder with no behaviour of its own.
    /// </summary>
    public class BoatBeforeEncounter
    {
      public bool m_WasOnBoat;
      public HexLandID m_WasBoatHex;
      public Vector3 m_StartLook;
    }

    /// <summary>
    /// Records an item's world pose when built and then moves it toward a target parent. Lerp
    /// blends toward the parent's current pose, and Done attaches the item at the parent's origin.
    /// The backpack gets the same Euler(-90, 90, 0) offset in both steps, so the end of the lerp
    /// matches the final attached pose.
    /// </summary>
    private class CombatReviveDetached
    {
      public Vector3 m_Pos;
      public Quaternion m_Rot;
      public Transform m_Parent;
      public Rigidbody m_RigidBody;
      public Transform m_Object;
      public bool m_IsBackpack;

      /// <summary>
      /// The start pose is copied now, so every later Lerp call blends from the same fixed point.
      /// </summary>
      public CombatReviveDetached(Component _m, Transform _finalParent, bool _backpack = false)
      {
        m_Pos = _m.transform.position;
        m_Rot = _m.transform.rotation;
        m_RigidBody = _m.GetComponent<Rigidbody>();
        m_Object = _m.transform;
        m_Parent = _finalParent;
        m_IsBackpack = _backpack;
      }

      /// <summary>
      /// At alpha 0 the object sits at the recorded pose and at alpha 1 at the parent's pose. The
      /// parent is read on each call, so a moving target is followed.
      /// </summary>
      public void Lerp(float _alpha)
      {
        m_Object.position = Vector3.Lerp(m_Pos, m_Parent.position, _alpha);
        var b = m_Parent.rotation;
        if (m_IsBackpack)
        {
          // Multiplying on the right applies the offset in the parent's own space, which matches
          // the localRotation that Done sets.
          b = b * Quaternion.Euler(-90, 90, 0);
        }
        m_Object.rotation = Quaternion.Lerp(m_Rot, b, _alpha);
      }

      public void Done()
      {
        // Reparenting happens before the local pose is zeroed, so the object ends up exactly on
        // the parent.
        m_Object.transform.parent = m_Parent;
        if (m_RigidBody)
        {
          // Making the body kinematic stops physics from pulling the item off its new parent.
          m_RigidBody.isKinematic = true;
        }
        m_Object.transform.localPosition = Vector3.zero;
        if (m_IsBackpack)
        {
          m_Object.transform.localRotation = Quaternion.Euler(-90, 90, 0);
        }
        else
        {
          m_Object.transform.localRotation = Quaternion.identity;
        }
      }
    }

    /// <summary>
    /// Drives weapon, optional shield and backpack together through one alpha value and one Done
    /// call. Both methods always return 0.
    /// </summary>
    private class CombatReviveLerp
    {
      private CharacterEventListener avatar;
      private CharacterDummy m_Dummy;
      private CharacterOverworld.CombatReviveDetached m_Weapon;
      private CharacterOverworld.CombatReviveDetached m_Shield;
      private CharacterOverworld.CombatReviveDetached m_Backpack;

      public CombatReviveLerp(CharacterDummy _dummy)
      {
        m_Dummy = _dummy;
        avatar = _dummy.m_EventListener;
        // A weapon is always expected, so the avatar's m_Weapon must be set before this runs.
        m_Weapon = new CharacterOverworld.CombatReviveDetached(avatar.m_Weapon, avatar.GetWeaponHandTransform(), false);
        if (avatar.m_Shield)
        {
          // With no shield the record stays null, and Lerp and Done skip it.
          m_Shield = new CharacterOverworld.CombatReviveDetached(avatar.m_Shield, avatar.GetShieldHandTransform(), false);
        }
        // The backpack is built with the backpack flag true, so it gets the rotation offset.
        m_Backpack = new CharacterOverworld.CombatReviveDetached(avatar.m_Backpack, avatar.m_TargetChest, true);
      }

      public int Lerp(float _alpha)
      {
        m_Weapon.Lerp(_alpha);
        if (m_Shield != null)
        {
          m_Shield.Lerp(_alpha);
        }
        m_Backpack.Lerp(_alpha);
        return 0;
      }

      public int Done()
      {
        m_Weapon.Done();
        if (m_Shield != null)
        {
          m_Shield.Done();
        }
        m_Backpack.Done();
        return 0;
      }
    }

    /// <summary>
    /// Bundles the arguments of MoveToRPCActual so that a move can wait in the queue.
    /// </summary>
    private class MoveRPCToParam
    {
      public int _destBigIndex;
      public int _destSmallIndex;
      public int _moveCount;
      public int _pathLength;
      public MovementMode _moveMode;
      public int _nextDestBigIndex;
      public int _nextDestSmallIndex;
      public GameLogic.EncounterType _encounter;
      public bool _decActionPoint;
    }
    /// <summary>
    /// Runs moves one at a time in the order they arrive. Next must be called when each move ends,
    /// because it clears the running flag and starts the next queued move.
    /// </summary>
    private class MoveRPCQueue
    {
      bool m_MoveCoroutineRunning = false;
      List<MoveRPCToParam> m_Queue = new List<MoveRPCToParam>();

      public MoveRPCQueue()
      {
      }

      public void Add(CharacterOverworld _cow, MoveRPCToParam _p)
      {
        // A move starts at once only when the queue is empty and nothing is running; otherwise it
        // waits.
        if ((m_Queue.Count == 0) && (!m_MoveCoroutineRunning))
        {
          m_MoveCoroutineRunning = true;
          _cow.MoveToRPCActual(_p._destBigIndex, _p._destSmallIndex, _p._moveCount, _p._pathLength,
            _p._moveMode, _p._nextDestBigIndex, _p._nextDestSmallIndex, _p._encounter, _p._decActionPoint);
        }
        else
        {
          m_Queue.Add(_p);
        }
      }
      public void Next(CharacterOverworld _cow)
      {
        m_MoveCoroutineRunning = false;
        // The owner is told about every finished walk, even when no further move is waiting.
        _cow.RPCOwner("ClientWalkFinishedRPC", null);
        if (m_Queue.Count == 0)
        {
          return;
        }
        // The oldest entry is taken first, which keeps first-in, first-out order.
        var p = m_Queue[0];
        m_Queue.RemoveAt(0);
        // The flag is set before starting, so an Add that arrives during the move is queued
        // instead of starting a second walk.
        m_MoveCoroutineRunning = true;
        _cow.MoveToRPCActual(p._destBigIndex, p._destSmallIndex, p._moveCount, p._pathLength,
          p._moveMode, p._nextDestBigIndex, p._nextDestSmallIndex, p._encounter, p._decActionPoint);
      }
    }
    #endregion

    public enum InputControlMode
    {
      NoInput,          //Can't control
      MyTurn,           //Me in turn
      OffTurn,          //Not me
      OffTurnMouseOnly  //Not me, but may control own camera
    }

    public enum OverworldSize
    {
      Normal,
      Half,
      Tiny
    }

    public enum MovementMode
    {
      Normal,
      Attack,
      AttackFinish,
      Sneak,
      SpotSneak,
      Retreat
    }

    enum MoveType
    {
      LandMove,
      MoveBoat,
      BoatToBoat,
      EnterBoat,
      LeaveBoat,
      MoveAirShip,
      AirShipToAirShip,
      AirShipToAirDock,
      AirDockToAirShip,
      AirDockToAirDock
    }

    public enum InstantiationDataCOW
    {
      /// <summary>
      /// Numbering starts at 1, so ArmorOverride is 14 and COUNT is 15. There are 14 data members.
      /// </summary>
      TurnIndex = 1,
      PhotonID,
      PlayerName,
      PlayerClass,
      BigHexIndex,
      SmallHexIndex,
      MainColor,
      SkinColor,
      HairColor,
      OnlyLocalChar,
      SkinType,
      HelmetOverride,
      BackpackOverride,
      ArmorOverride,
      COUNT
    }

    enum EncounterFinishAnim
    {
      None,
      FinishMovement,
      SnapDeath,
      Scatter
    }

    public enum RemoteInfoText
    {
      None,
      Town,
      Shop,
      Inn,
      Service,
      GetQuest,
      Combat,
      Chat,
      OptionMenu,
      Location,
    }

    /// <summary>
    /// This enum is separate from PlayerInventory.ContainerID, which is the type RemoveItem takes
    /// above.
    /// </summary>
    public enum ContainerID
    {
      LeftHand,
      RightHand,
      Head,
      Body,
      Foot,
      Trinkets
    }

    public enum ResurrectionType
    {
      Normal,
      Town,
      Sanctum,
      Combat
    }

    /// <summary>
    /// A callback with no parameters and no return value.
    /// </summary>
    public delegate void EncounterFinishedFunc();
  }

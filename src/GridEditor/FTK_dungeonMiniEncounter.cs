/*
 * Table row describing a dungeon mini-encounter, edited through property pages: draw rarity,
 * encounter object, lore unlock, drops, enemies, sounds, dialogue, slot roll and vote type. Its
 * helpers turn the start or end dialogue line arrays into a single story event spoken by
 * m_TalkingHead. They also pick a random enemy and parse ID names case-insensitively, with None
 * for unknown names.
 */
using System;
using System.Collections.Generic;

namespace GridEditor {
  [Serializable]
  public class FTK_dungeonMiniEncounter : GEDataBase {
    [LookupString(typeof(FTK_encounterDrawChanceDB), "m_ID", false)]
    public string m_Rarity;
    public DungeonEncounterBase m_EncounterObject;
    public string m_DisplayName;
    public string m_DisplayButton;
    public bool m_CanPass;
    public string m_CallBack;
    public bool m_GenerateMarket;
    [LookupString(typeof(FTK_loreItemDB), "m_ID", true)]
    public string m_LoreItemUnlock;
    public bool m_DontSpawnIfLoreReveal;
    [PropertyPage("Drops")]
    public FTK_enemyCombat.ItemDrops m_ItemDrops;
    [PropertyPage("Enemies")]
    public FTK_enemyCombat.ID[] m_Enemies;
    [PropertyPage("Enemies")]
    public int m_EnemyCount;
    [PropertyPage("Sound")]
    public DungeonSoundsStart m_StartSound;
    [PropertyPage("Sound")]
    public DungeonSoundsStop m_StopSound;
    [PropertyPage("EngageDialogue")]
    public string[] m_StartDialogue;
    [PropertyPage("EngageDialogue")]
    public string[] m_EndDialogue;
    public FTK_slotOutput.ID m_SlotRoll = FTK_slotOutput.ID.None;
    public EncounterSessionMC.VoteType m_VoteType = EncounterSessionMC.VoteType.Attempt;
    [PropertyPage("EngageDialogue")]
    public FTK_talkingHead.ID m_TalkingHead = FTK_talkingHead.ID.None;

    /// <summary>
    /// Returns null rather than an empty list when there are no start lines. Otherwise it returns
    /// one event that has a dialogue for each line, in order, so three lines become one event with
    /// three dialogues.
    /// </summary>
    public List<StoryEvent.Event> GenerateStartEngageEvents() {
      if (m_StartDialogue == null || m_StartDialogue.Length == 0)
        return null;

      StoryEvent.Event e = new StoryEvent.Event();

      e.m_Talker = m_TalkingHead;
      e.m_Dialogues = new List<StoryEvent.Dialogue>(m_StartDialogue.Length);
      foreach (string str in m_StartDialogue) {
        e.m_Dialogues.Add(new StoryEvent.Dialogue(str));
      }

      return new List<StoryEvent.Event>() { e };
    }

    /// <summary>
    /// True exactly when GenerateStartEngageEvents would return a list.
    /// </summary>
    public bool HasStartEngageEvents() {
      if (m_StartDialogue == null || m_StartDialogue.Length == 0)
        return false;
      else
        return true;
    }

    /// <summary>
    /// Works like GenerateStartEngageEvents but reads m_EndDialogue, with the same talker.
    /// </summary>
    public List<StoryEvent.Event> GenerateEndEngageEvents() {
      if (m_EndDialogue == null || m_EndDialogue.Length == 0)
        return null;

      StoryEvent.Event e = new StoryEvent.Event();

      e.m_Talker = m_TalkingHead;
      e.m_Dialogues = new List<StoryEvent.Dialogue>(m_EndDialogue.Length);
      foreach (string str in m_EndDialogue) {
        e.m_Dialogues.Add(new StoryEvent.Dialogue(str));
      }

      return new List<StoryEvent.Event>() { e };
    }

    public bool HasEndEngageEvents() {
      if (m_EndDialogue == null || m_EndDialogue.Length == 0)
        return false;
      else
        return true;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so every index in m_Enemies is
    /// possible. An empty array logs an error and falls back to batA.
    /// </summary>
    public FTK_enemyCombat.ID GetEnemy() {
      if (m_Enemies.Length > 0)
        return m_Enemies[UnityEngine.Random.Range(0, m_Enemies.Length)];

      UnityEngine.Debug.LogError("FTK_dungeonMiniEncounter Error");
      return FTK_enemyCombat.ID.batA;
    }

    /// <summary>
    /// None is -1, so KingsMazeSignPost is 0 and each later member counts up by one.
    /// </summary>
    public enum ID {
      None = -1,
      KingsMazeSignPost,
      HealingFountain,
      VexorGenerator,
      DungeonMerchant,
      ChaosPortal,
      MonkInCave,
      FrozenHealingFountain,
      MountainShortcut,
      CatRescue,
      DeadAdventurer,
      Sanctum,
      StoneHero,
      SeaKingFountain,
      WhaleRescue,
      ArenaMerchant
    }

    /// <summary>
    /// Matching ignores case, so "healingfountain" parses to HealingFountain. An unknown name logs
    /// a warning and returns None.
    /// </summary>
    public static ID GetEnum(string _id) {
      try {
        return (ID)Enum.Parse(typeof(ID), _id, true);
      }
      catch (ArgumentException) {
        UnityEngine.Debug.LogWarning(_id + "- not found in FTK_dungeonMiniEncounter");
        return ID.None;
      }
    }

    /// <summary>
    /// The start and stop sound enums list paired loop names in matching order, each with None
    /// first.
    /// </summary>
    public enum DungeonSoundsStart {
      None,
      Play_com_mag_healing_fountain_lp,
      Play_sfx_chaos_gen_lp
    }
    public enum DungeonSoundsStop {
      None,
      Stop_com_mag_healing_fountain_lp,
      Stop_sfx_chaos_gen_lp 
    }
  }
}

namespace GridEditor
{
  using UnityEngine;

  [System.Serializable]
  public class FTK_dungeonEncounter : GEDataBase
  {
    /// <summary>
    /// None is -1, so SnowCave takes 0 and each later member counts up by one; for example, Maze is
    /// 3 and Harazuel is 7.
    /// </summary>
    public enum ID
    {
      None = -1,
      SnowCave,
      WaterTemple,
      MageDungeon,
      Maze,
      Mine,
      LavaDungeon,
      FloodedCrypt,
      Harazuel,
      BuriedTemple,
      AztecTemple,
      SeaCave,
      Crypt,
      Cave,
      FireCave,
      DemonCave,
      LicheCrypt,
      DragonTemple,
      SnowMountain,
      YetiCave,
      HildebrantsCellar,
      ForestPath,
      Inferno,
      Cavern,
      WhaleDungeon,
      SeaCave2,
      SeaKingQuest,
    }

      public enum DungeonSpecial
  {
    None,
    SpecialMiniEncounter,
    SpecialChest,
    SpecialEnemy,
  }

    public GameObject m_ArtAsset;

    public string m_DioramaCode;

    public string m_MusicState;

    [PropertyPage("Flags")] public bool m_GoesUp;
    [PropertyPage("Flags")] public bool m_AirDock;
    [PropertyPage("Flags")] public bool m_FindLock;
    [PropertyPage("Flags")] public MiniHexDungeon.DungeonType m_Type;
    [PropertyPage("Flags")] public HexLand.Type m_AppearAs;

    [PropertyPage("MiniEncounter")] public FTK_dungeonMiniEncounter.ID[] m_PossibleEncounters;

    /// <summary>
    /// Starts as None, so a record with no featured enemy set keeps that value rather than the
    /// enum's zero member.
    /// </summary>
    [PropertyPage("FlavorEnemies")] public FTK_enemyCombat.ID m_FeaturedEnemy = FTK_enemyCombat.ID.None;
    [PropertyPage("FlavorEnemies")] public FTK_enemyCombat.ID[] m_EnemyInclude;
    [PropertyPage("FlavorEnemies")] public FTK_enemyCrew.ID[] m_CrewExclude;

    [PropertyPage("Achievements"), LookupString(typeof(FTK_achievementDB), "m_ID", true)] public string m_Achievement;
    [PropertyPage("Achievements"), LookupString(typeof(FTK_statisticDB), "m_ID", true)] public string[] m_ClearedStats;
    [PropertyPage("Achievements"), LookupString(typeof(FTK_statisticDB), "m_ID", true)] public string m_LoreUnlock;
    [PropertyPage("Achievements"), LookupString(typeof(FTK_statisticDB), "m_ID", true)] public string m_TotalRooms;
    [PropertyPage("Achievements"), LookupString(typeof(FTK_statisticDB), "m_ID", true)] public string m_LevelDepth;

    /// <summary>
    /// Turns a name into an ID without throwing; a bad name is logged and comes back as None.
    /// </summary>
    public static ID GetEnum(string _id)
    {
      try
      {
        // Matching ignores case, so "snowcave" gives SnowCave. Enum.Parse also accepts numbers, so
        // "3" gives Maze.
        return (ID)System.Enum.Parse(typeof(ID), _id, true);
      }
      catch (System.ArgumentException e)
      {
        // A null _id raises ArgumentNullException, which derives from ArgumentException, so this
        // catch handles it too; the message then starts with the dash.
        Debug.LogWarning(_id + "- not found in FTK_dungeonEncounter");
  
        // Callers should test for None, since it is not a real dungeon.
        return ID.None;
      }
    }
  }
}

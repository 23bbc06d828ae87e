/*
 * Table row describing one slot roll. It holds the legend's title, target and unknown display, a
 * category and an optional forced pass or fail, and the callback name run after the roll. It also
 * holds slot counts, the tested skill, a reward choice, an XP tier, and parallel arrays of output
 * meanings and their values. The ID enum names every roll, and GetEnum parses those names
 * case-insensitively, returning None for unknown ones; FTK_slotOutputDB looks rows up by the ID's
 * int value.
 */
using System;

namespace GridEditor {
  [Serializable]
  public class FTK_slotOutput : GEDataBase {
    [PropertyPage("Legend")]
    public bool m_ShowUnknown;
    [PropertyPage("Legend")]
    public string m_AttemptTitleOverride;
    [PropertyPage("Legend")]
    public string m_LegendTitle;
    [PropertyPage("Legend")]
    public uiSlotLegend.LegendTarget m_LegendTarget;
    [EnumFilter]
    public SlotCategory m_Category;
    public ForceSlotResult m_ForceResult;
    [PropertyPage("CallBacks")]
    public string m_PostSlotCallBack = "GeneralSkillTestCallBack";
    public bool m_CanFocus;

    public int m_SlotAmount;
    public int m_SlotRequired;

    public FTK_weaponStats2.SkillType m_TestSkill;
    public bool m_RandomSkill;
    [PropertyPage("CallBacks")]
    public FTK_chooseReward.ID m_Choose = FTK_chooseReward.ID.None;
    public GameStage.GenericRewardTier m_SuccessXP;

    /// <summary>
    /// Paired by index with m_Values: VerifyDB in FTK_slotOutputDB checks meaning i against value
    /// i. It lets m_Values be shorter only where the trailing meanings do not need a non-zero
    /// value.
    /// </summary>
    public FTK_slotOutputMeaning.ID[] m_OutputMeanings;
    public int[] m_Values;

    /// <summary>
    /// Members take implicit values counting up from sneak at 0 after None at -1. Inserting or
    /// removing a member shifts the int of every later one, and FTK_slotOutputDB looks up rows by
    /// that int.
    /// </summary>
    public enum ID {
      None = -1,
      sneak,
      trapProceed,
      trapDisarm,
      doorBash,
      cultDeviceA,
      cultDeviceB,
      ambush,
      wishingWell,
      fortuneTeller,
      loreToughnessChallenge1,
      loreToughnessChallenge2,
      loreToughnessChallenge3,
      loreTalentChallenge1,
      loreTalentChallenge2,
      loreTalentChallenge3,
      loreFortitudeChallenge1,
      loreFortitudeChallenge2,
      loreFortitudeChallenge3,
      enchanter,
      cave,
      ruins,
      cliff,
      stones,
      cards,
      buriedArtifact,
      deepPool,
      quicksand,
      mudpit,
      cyclone,
      carnival1,
      carnival2,
      carnival3,
      herbField,
      drinkingGame,
      pickpocket,
      kingsMazeSignPost,
      DungeonHealingFountain,
      skilledSneak,
      skilledAmbush,
      campSneak,
      fallingTree,
      whirlPool,
      DungeonGenerator,
      skilledDisarm,
      skilledDoorBash,
      skilledProceed,
      fishingSpot,
      primordialOak,
      healer,
      vexorStatue,
      enchanterGold,
      enchanterFocus,
      enchanterItem,
      gamblingDen,
      trapProceed2,
      trapDisarm2,
      eerieMist,
      abandonedVillage,
      friendlyCamper,
      embedBlade,
      campAmbush,
      skilledCampAmbush,
      gasTrapCurseProceed,
      gasTrapCurseDisarm,
      skilledGasTrapCurseProceed,
      skilledGasTrapCurseDisarm,
      carnival4,
      rocNest,
      bloodRitual,
      targetPractice,
      twistedArcher,
      guardedTreasure,
      hiddenItem,
      oldRunestone,
      chaosRift,
      helpingHand,
      carnival5,
      magicTrapProceed,
      magicTrapDisarm,
      skilledMagicTrapProceed,
      skilledMagicTrapDisarm,
      magicDoorBash,
      skilledMagicDoorBash,
      stoneDoorBash,
      skilledStoneDoorBash,
      skilledMetalDoorBash,
      metalDoorBash,
      lavaTrapProceed,
      lavaTrapDisarm,
      skilledLavaTrapProceed,
      skilledLavaTrapDisarm,
      axePoisonTrapDisarm,
      axePoisonTrapProceed,
      skilledAxePoisonTrapProceed,
      skilledAxePoisonTrapDisarm,
      cave02,
      fortuneTeller02,
      cliff02,
      deeppool02,
      herbField02,
      stones02,
      cards02,
      quietGlade,
      trickyTerrain,
      arenaRuins,
      tallGrass,
      mushrooms,
      boggedDown,
      hexedLand,
      lostKnowledge,
      buriedTreasure,
      rogueWave,
      strongWind,
      hotspring,
      poisonIvy,
      sandstorm,
      leeches,
      roadItem,
      roadsideGrave,
      cloverPatch,
      spoiledFood,
      rainbow,
      carnival6,
      carnival7,
      hollowLog,
      iceberg,
      chasm,
      thinIce,
      coldWeather,
      deepSnow,
      shelter,
      winterBerries,
      southernWind,
      avalanche,
      iceIdol,
      wreckedShip,
      fairyFountain,
      snowTrapDisarm,
      snowTrapProceed,
      skilledSnowTrapProceed,
      skilledSnowTrapDisarm,
      iceTrapDisarm,
      iceTrapProceed,
      skilledIceTrapProceed,
      skilledIceTrapDisarm,
      dungeonShortcut,
      frozenFountain,
      dungeonCatRescue,
      dungeonMonkRescue,
      axeIceTrapProceed,
      axeIceTrapDisarm,
      skilledAxeIceTrapDisarm,
      skilledAxeIceTrapProceed,
      poisonBarrelTrapProceed,
      poisonBarrelTrapDisarm,
      acidTrapDisarm,
      acidTrapProceed,
      skillAcidTrapProceed,
      skillAcidTrapDisarm,
      magnetTrapDisarm,
      magnetTrapProceed,
      skilledMagnetTrapDisarm,
      skilledMagnetTrapProceed,
      roughSea,
      ghostShip,
      heavyFog,
      wreckage,
      reef,
      bottle,
      dolphins,
      floatingChest,
      fisher,
      overboard,
      shark,
      pearlDiving,
      strongCurrent,
      distressShip,
      seaLantern,
      buoy,
      mermaids,
      tutorialDeath,
      tutorialCultDevice,
      oasis,
      desiccatedCaravan,
      sandstorm02,
      scarabSwarm,
      wreckedBalloon,
      lostKitten,
      butterflySanctuary,
      medicinalPlant,
      piranhaPool,
      goldenIdol,
      gnomeShaman,
      overgrownStatue,
      warriorChallenge,
      hotdogVendor,
      virulentVines,
      diseaseTrapDisarm,
      diseaseTrapProceed,
      diseaseTrapProceedSkilled,
      diseaseTrapDisarmSkilled,
      diseaseHealer,
      planetaryDeviceA
    }

    /// <summary>
    /// Filtered with EnumFilter on m_Category; one value is chosen per row.
    /// </summary>
    public enum SlotCategory {
      General,
      Enemy,
      Carnival,
      Dungeon
    }

    /// <summary>
    /// None is the default value of this enum, so a row leaves the roll unforced unless Pass or
    /// Fail is set.
    /// </summary>
    public enum ForceSlotResult {
      None,
      Pass,
      Fail,
    }

    /// <summary>
    /// Case-insensitive, so "DOORBASH" gives doorBash. An unknown name logs a warning and returns
    /// None.
    /// </summary>
    public static ID GetEnum(string _id) {
      try {
        return (ID)Enum.Parse(typeof(ID), _id, true);
      }
      catch (ArgumentException) {
        UnityEngine.Debug.LogWarning(_id + "- not found in FTK_slotOutput");
        return ID.None;
      }
    }
  }
}

/*
 * Defines one achievement record for the grid editor data: its identifier enum, display text, the
 * statistic and value that unlock it, activity flags and a lore entry to reveal, plus a helper
 * that turns a text ID into the enum. StatsAchievements queries its databases by the enum member's
 * name, so the name, not its number, is what links a member to stored rows.
 */
namespace GridEditor
{
    [System.Serializable]
    public class FTK_achievement : GEDataBase 
    {
        /// <summary>
        /// ID. ** WARNING: These are referenced via text
        /////
        /////  Update ALL related entries when making changes or Data will be missing! **
        /////  Makes referencing a bit clearer, and you can still place them in alphabetical order
        /////  and rely on the enum to re-index
        /////
        /////  FTK_achievementDB.bytes m_ID
        /////  CsvAchievements.Csv m_ID		(optional, should match FTK_achievementDB.bytes really)
        /////  PlatformApiNames.xml Names		(optional, only link if they are the exact same)
        /// </summary>
        public enum ID
        {
            /// <summary>
            /// None is -1, so the first real member gets 0 and each later one counts up by one in
            /// declaration order; inserting or reordering members shifts every later number, so any
            /// value kept as an integer rather than a name would then point at a different
            /// achievement.
            /// </summary>
            None = -1,
            ACH_STORY_KILL_CULTIST_CAMP,
            ACH_STORY_CLEAR_FORGOTTEN_CELLAR,
            ACH_STORY_CLEAR_LICHS_CRYPT,
            ACH_STORY_KILL_MIND_BENDER,
            ACH_CLEAR_DEMON_CAVES,
            ACH_FLY_BALLOON,
            ACH_STORY_KILL_VEXOR_EASY,
            ACH_STORY_KILL_VEXOR_NORMAL,
            ACH_STORY_KILL_VEXOR_HARD,
            ACH_CLEAR_GLITTERING_MINES,
            ACH_CLEAR_KINGS_MAZE,
            ACH_CLEAR_BURIED_TEMPLE,
            ACH_CLEAR_CAVE,
            ACH_CLEAR_SEA_CAVES_T1,
            ACH_CLEAR_FLOODED_CRYPT,
            ACH_CLEAR_MAGE_DUNGEON,
            ACH_CLEAR_LAVA_DUNGEON,
            ACH_KILL_CHAOS_BEAST,
            ACH_FIRST_PARTY_WIPE,
            ACH_REVIVE,
            ACH_BREAK_WEAPON,
            ACH_COMPLETE_SIDEQUEST_T1,
            ACH_COMPLETE_SIDEQUEST_T2,
            ACH_GOLD_WALLET_T1,
            ACH_GOLD_WALLET_T2,
            ACH_GOLD_WALLET_T3,
            ACH_KILL_SCOURGE_LUCKY,
            ACH_KILL_SCOURGE_BANDIT_KING,
            ACH_KILL_SCOURGE_ROYAL_DROLL,
            ACH_KILL_SCOURGE_HANGMAN,
            ACH_KILL_SCOURGE_FOUL_PRIESTESS,
            ACH_KILL_SCOURGE_COAL_HEART,
            ACH_KILL_SCOURGE_OLD_ONE,
            ACH_STORY_COMPLETE_DAY_T1,
            ACH_PARTY_WIPE_BOSS,
            ACH_DIE_FROM_TRAP,
            ACH_SHIPWRECK,
            ACH_SURVIVE_1_HP,
            ACH_DISARM_TRAPS_T1,
            ACH_USE_ALLURING_POOL,
            ACH_USE_SCROLLS_T1,
            ACH_USE_CANDIES_T1,
            ACH_USE_HERBS_T1,
            ACH_USE_HERBS_T2,
            ACH_DAMAGE_ATTACK_T1,
            ACH_DEVOTE_SANCTUM_T1,
            ACH_DEVOTE_SANCTUM_ALL,
            ACH_HERO_STATUE_TRIBUTE_T1,
            ACH_HERO_STATUE_TRIBUTE_T2,
            ACH_HERO_STATUE_TRIBUTE_T3,
            ACH_DESTROY_CHAOS_STATUE,
            ACH_FULL_PIPE,
            ACH_ATTR_FOCUS_T1,
            ACH_ATTR_LEVEL_T1,
            ACH_ATTR_ARMOUR_T1,
            ACH_ATTR_RESISTANCE_T1,
            ACH_ATTR_EVASION_T1,
            ACH_KILL_KRAKEN,
            ACH_KILL_THIEF_FLEE,
            ACH_KILL_ENEMY_T1,
            ACH_KILL_BEASTMAN_T1,
            ACH_KILL_SKELETON_T1,
            ACH_KILL_HAG_T1,
            ACH_KILL_TRICLOPS_T1,
            ACH_KILL_MIMIC_T1,
            ACH_KILL_CRAG_T1,
            ACH_KILL_IMP_T1,
            ACH_LORE_STORE_T1,
            ACH_LORE_STORE_T2,
            ACH_LORE_STORE_T3,
            ACH_DEAD_ADVENTURER_T1,
            ACH_DEAD_ADVENTURER_T2,
            ACH_FINAL_ROOM_HARAZUEL,
            ACH_STORY_FROSTBITE_DRAGON,
            ACH_FREE_MONK,
            ACH_STORY_COMPLETE_ARMORY,
            ACH_BREAK_SIEGE,
            ACH_KILL_SNOWMAN_T1,
            ACH_STORY_FROST_INTRO,
            ACH_KILL_SCOURGE_DEIMOS,
            ACH_KILL_SCOURGE_DISCIPLE,
            ACH_USE_HERB_T1,
            ACH_USE_CANDY_T1,
            ACH_CELLAR_LEVEL_T1,
            ACH_CELLAR_LEVEL_T2,
            ACH_CELLAR_LEVEL_T3,
            ACH_STORY_PA_FIND_CABIN,
            ACH_STORY_PA_CLEAR_WATER_TEMPLES,
            ACH_STORY_PA_FIND_SHIP,
            ACH_STORY_PA_COMPLETE,
            ACH_KILL_SCOURGE_SONGSTRESS,
            ACH_KILL_FISH,
            ACH_FIREARM_KILL_T1,
            ACH_DEATH_KAMIKAZE,
            ACH_COMP_WIN_GOLDRUSH,
            ACH_STORY_JU_COMPLETE,
            ACH_STORY_JU_DESERTPATH,
            ACH_STORY_JU_VOLCANOPATH,
            ACH_STORY_JU_JUNGLE,
            ACH_KILL_SNAKES_T1,
            ACH_KILL_SCOURGE_WITCHDOCTOR,
        }

        // Achievement details
        public string m_Label;
        public string m_Description;

        // Unlock data
        public FTK_statistic.ID m_TriggerStatistic = FTK_statistic.ID.None;
        public int m_TriggerStatisticValue; // Value to match to achieve this (eq)

        // Misc
        public bool m_Active;
        public bool m_Implemented;

        // Triggers/Rewards
        [LookupString(typeof(FTK_statisticDB), "m_ID", true)]
        public string m_LoreRevealOnTrigger;

        ////// External tools functions below here //////

        public static FTK_achievement.ID GetEnum(string _id)
        {
            try
            {
                // Parsing ignores case, so "ach_revive" and "ACH_REVIVE" both give ACH_REVIVE; a
                // numeric string is also accepted and cast straight to that number without
                // throwing, even when no member has that value.
                return (FTK_achievement.ID)System.Enum.Parse(typeof(FTK_achievement.ID), _id, true);
            }
            catch (System.ArgumentException)
            {
                // A null _id raises ArgumentNullException, which derives from ArgumentException,
                // so it lands here too; any unknown name likewise logs a warning and yields None
                // instead of throwing to the caller.
                UnityEngine.Debug.LogWarning(_id + "- not found in FTK_achievement");
                return FTK_achievement.ID.None;
            }
        }
    }
}

/*
 * Groups enemy combat types into named crews and picks crew members for a fight within a level
 * band. GetCrewOptionIDs filters a crew's m_CrewOptions by the level FTK_enemyCombatDB reports for
 * each enemy, letting through any enemy listed in FTK_enemyScaleDB whatever its level.
 * GetCrewOptions maps those IDs back to their entries. GetCrew applies the same filter but widens
 * the band one level each way until something qualifies, then draws the requested number of
 * members at random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor {

    #region FTK_enemyCrew
    [Serializable]
    public class FTK_enemyCrew : GEDataBase {
        public enum ID : int { 
            None		= -1,	
            Beastmen,
            Cultists,
            UndeadGeneric, 
            UndeadMagic, 
            UndeadFighter,
	        Bandits,
            BanditsAndThieves,
            Thieves,
            DungeonRodents,
            DungeonDemons,
	        WitchCoven,
            Flora,
            BurningForest,
            SeaEnemies,
            Spirits,
            Kraken,
            ChaosBeast,
            BigBirds,
            Mimic,
            Goblins,
            Leprechauns,
            SnowGoblins,
            SnowBeasts,
            Hobgoblins,
            Kobolds,
            SnowShipWreck,
            SnowCaveCreatures,
            HotEnemies,
            ColdEnemies,
            FishPeople,
            Pirates,
            ClamMimic,
            JungleWarriors,
            Golems,
            JungleKobolds,
	        DesertBandits,
            Cats,
            GladiatorFighters,
            GladiatorHeavies,
            GladiatorBeasts,
	        JungleBeasts,
            JungleMonsters,
            GladiatorMagic,
	        Foxes,
            Bards,
	        DesertBeasts,
            Jellies,
            Skelebuddies,
	        ScourgeHangMan,
	        ScourgeWitchDoctor,
            Lizardmen
        }

        #region PublicVariables
        /// <summary>
        /// Every ID here is expected to have an entry in FTK_enemyCombatDB, because its level is
        /// read from that entry without a null check.
        /// </summary>
        public FTK_enemyCombat.ID[] m_CrewOptions;
        #endregion
        #region PublicMethods
        public List<FTK_enemyCombat.ID> GetCrewOptionIDs(int pMinLvl, int pMaxLvl)
        {
            List<FTK_enemyCombat.ID> validCrewOptions = new List<FTK_enemyCombat.ID>();

            foreach (FTK_enemyCombat.ID possibleCrewId in m_CrewOptions)
            {
                FTK_enemyCombat combat = FTK_enemyCombatDB.GetDB().GetEntry(possibleCrewId);
                int level = combat.GetEnemyLevel();

                // Bounds are inclusive. With pMinLvl 2 and pMaxLvl 4, an enemy of level 4
                // qualifies, while one of level 5 does not unless it is listed in
                // FTK_enemyScaleDB.
                if (FTK_enemyScaleDB.GetDB().IsContainID(possibleCrewId.ToString()) || (level >= pMinLvl && level <= pMaxLvl))
                {
                    validCrewOptions.Add(possibleCrewId);
                }
            }

            return validCrewOptions;
        }

        public List<FTK_enemyCombat> GetCrewOptions(int pMinLvl, int pMaxLvl)
        {
            List<FTK_enemyCombat.ID> combatOptions = GetCrewOptionIDs(pMinLvl, pMaxLvl);
            List<FTK_enemyCombat> results = new List<FTK_enemyCombat>();

            foreach (FTK_enemyCombat.ID combatOp in combatOptions)
            {
                // Results keep the order of m_CrewOptions.
                results.Add(FTK_enemyCombatDB.GetDB().GetEntry(combatOp));
            }

            return results;
        }

        public List<FTK_enemyCombat.ID> GetCrew(int _amount, int _minLvl, int _maxLvl)
        {
            List<FTK_enemyCombat.ID> options = new List<FTK_enemyCombat.ID>();
            List<FTK_enemyCombat.ID> result = new List<FTK_enemyCombat.ID>();
            int maxEnemyLvl					= int.MinValue;
            int minEnemyLvl					= int.MaxValue;

            do 
            {
                foreach (FTK_enemyCombat.ID id in m_CrewOptions) 
                {
                    FTK_enemyCombat enemy	= FTK_enemyCombatDB.GetDB().GetEntry(id);
                    int level				= enemy.GetEnemyLevel();
                    if (level > maxEnemyLvl) 
                    {
                        maxEnemyLvl = level;
                    }
                    if (level < minEnemyLvl) 
                    {
                        minEnemyLvl = level;
                    }
                    if (FTK_enemyScaleDB.GetDB().IsContainID(id.ToString()) || (level >= _minLvl && level <= _maxLvl)) 
                    {
                        options.Add(id);
                    }
                }

                // Nothing matched, so the band grows by one level at each end and the crew is
                // scanned again: a band of 3 to 4 becomes 2 to 5, then 1 to 6.
                if (options.Count == 0) 
                {
                    _maxLvl++;
                    _minLvl--;

                    // Once the band is below 0 and past GameFlow's m_MaxEnemyLevel, skellyA is
                    // added so the loop ends even for a crew with no usable options, such as one
                    // with an empty m_CrewOptions.
                    if(_minLvl < 0 && _maxLvl > GameFlow.Instance.m_MaxEnemyLevel) 
                    {
                        options.Add(FTK_enemyCombat.ID.skellyA);
                        Debug.Log("NO ENEMY CREW OPTIONS!");
                    }
                }
            } while (options.Count == 0);

            foreach (FTK_enemyCombat.ID id in m_CrewOptions) 
            {
                FTK_enemyCombat enemy = FTK_enemyCombatDB.GetDB().GetEntry(id);
                int level = enemy.GetEnemyLevel();

                if (level > maxEnemyLvl) 
                {
                    maxEnemyLvl = level;
                }

                if (level < minEnemyLvl) 
                {
                    minEnemyLvl = level;
                }

                if (FTK_enemyScaleDB.GetDB().IsContainID(id.ToString()) || (level >= _minLvl && level <= _maxLvl)) 
                {
                    options.Add(id);
                }
            }

            for (int i = 0; i < _amount; i++) 
            {
                // Random.Range with int bounds excludes the upper bound, so any index in options
                // can be drawn. Picks are made with replacement, so the same enemy can appear
                // several times. An _amount of 0 or less returns an empty list.
                result.Add(options[UnityEngine.Random.Range(0, options.Count)]);
            }

            return result;
        }

        #region Casts
        public static FTK_enemyCrew.ID GetEnum(string _id) 
        {
            try 
            {
                // Parsing ignores case, so "goblins" gives Goblins.
                return (FTK_enemyCrew.ID)System.Enum.Parse(typeof(FTK_enemyCrew.ID), _id as string, true);
            }
            catch (System.ArgumentException) 
            {
                Debug.LogWarning(_id + "- not found in FTK_enemyCrew");
                return FTK_enemyCrew.ID.None;
            }
        }
        #endregion
        #endregion
    }
    #endregion
}

/*
 * Defines character skills as a fixed enum and gives lookups into a table of skill entries. Names
 * become enum values by case-insensitive parsing, each enum value is cast to an int, and that int
 * is the key the table base class uses. The static Get and GetDB helpers fetch the shared table
 * from TableManager on every call, so the table must be loaded there before they run.
 */
using System;
using UnityEngine;

namespace GridEditor
{
    [Serializable]
    public class FTK_characterSkill : GEDataBase
    {
        /// <summary>
        /// None is -1, then FindHerb is 0 through BlackHole at 20. The int cast of a member is its
        /// table key, so inserting or reordering members shifts every later key.
        /// </summary>
        public enum ID
        {
            None = -1,
            FindHerb,
            Entertain,
            Refocus,
            EnergyBoost,
            Justice,
            CalledShot,
            Discipline,
            Inspire,
            Distract,
            CriticalStrike,
            FindTreasure,
            Glory,
            SteadFast,
            CounterAttack,
            PartyHeal,
            MimicWhisper,
            NiceDay,
            StrongBreeze,
            Encourage,
            ShieldTaunt,
            BlackHole,
        }

        // EDITORABLE VARIABLE
        public string m_ProcSoundID;
        public FTK_hitEffect.ID m_ProcFX = FTK_hitEffect.ID.None;
        public CharacterEventListener.CombatAnimTrigger m_ProcAnim = CharacterEventListener.CombatAnimTrigger.ItemUse;
        public string m_HudDisplay = null;
        public CharacterEventListener.CombatAnimTrigger m_AttackAnim = CharacterEventListener.CombatAnimTrigger.None;

        // EDITORABLE VARIABLE END


        //	CLASS MEMBER FUNCTION ====================================

        public static ID GetEnum(string _id)
        {
            // With ignoreCase true, "findherb" gives FindHerb, and numeric strings such as "3"
            // also parse. A null or unknown name raises ArgumentException (ArgumentNullException
            // derives from it), which ends in a warning and None.
            try
            {
                return (ID)Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                UnityEngine.Debug.LogWarning(_id + "- not found in FTK_characterSkill");
                return ID.None;
            }
        }
    }

    public class FTK_characterSkillDB : GEDataArray<FTK_characterSkill>
    {
        /// <summary>
        /// Uses the same case-insensitive parse as GetEnum, but a failure returns -1 with no
        /// warning; -1 is the same int that None casts to.
        /// </summary>
        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_characterSkill.ID), _id, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        public bool IsContain(FTK_characterSkill.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

        public FTK_characterSkill GetEntry(FTK_characterSkill.ID _enumID)
        {
            // Only an ArgumentException from the keyed lookup is caught; the caller then gets null
            // and a warning naming the enum value.
            try
            {
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                UnityEngine.Debug.LogWarning(_enumID.ToString() + " - not found in FTK_characterSkillDB");
                return null;
            }
        }

        public static FTK_characterSkill Get(FTK_characterSkill.ID _id)
        {
            return TableManager.Instance.Get<FTK_characterSkillDB>().GetEntry(_id);
        }

        public static FTK_characterSkill Get(string _s)
        {
            // An unknown name becomes None through GetEnum, so the lookup then runs with key -1.
            return TableManager.Instance.Get<FTK_characterSkillDB>().GetEntry(FTK_characterSkill.GetEnum(_s));
        }

        public static FTK_characterSkillDB GetDB()
        {
            return TableManager.Instance.Get<FTK_characterSkillDB>();
        }
    }

}

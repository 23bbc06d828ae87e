/*
 * Serializable data entry for a pipe, holding its display data, its linked item and the stat
 * amounts it grants, with case-insensitive name-to-ID parsing and a multi-line card text listing
 * five herb effects.
 */
using Google2u;
using GridEditor;
using System;
using UnityEngine;

namespace GridEditor
{
    [Serializable]
    public class FTK_pipe : GEDataBase
    {
        public string m_DisplayName;
        public Sprite m_Icon;
        public FTK_itembase.ID m_PipeItem;
        public int m_Heal;
        public int m_Poison;
        public int m_Disease;
        public int m_Xp;
        public int m_Focus;
        public int m_Action;
        public int m_TurnSpan;

        /// <summary>
        /// None (-1) is the fallback returned by GetEnum, and real entries start at 0.
        /// </summary>
        public enum ID
        {
            None = -1,
            pipe1 = 0,
            pipe2 = 1,
            pipe3 = 2,
            pipe4 = 3
        }
        /// <summary>
        /// Parses the name ignoring case, and an unknown name logs a warning and yields None.
        /// Enum.Parse also accepts numbers, so "2" gives pipe3. A null string's
        /// ArgumentNullException is caught here as an ArgumentException.
        /// </summary>
        public static ID GetEnum(String _id)
        {
            try
            {
                return (ID)System.Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_pipe");
                return ID.None;
            }
        }
        /// <summary>
        /// Builds one line per herb in a fixed order, each being the herb name and a colon followed
        /// by a localized pattern filled with the matching field. Lines are joined by CRLF, with
        /// none after the last. Example: m_Heal 4 gives the Godsbeard name, a colon, and
        /// STR_HudHpGain with {0} = 4. m_Disease and m_TurnSpan are not shown.
        /// </summary>
        public string GetItemCardDescription()
        {
            var items = new FTK_itembase.ID[] { FTK_itembase.ID.herbGodsbeard1, FTK_itembase.ID.herbPanax1, FTK_itembase.ID.herbFocus1, FTK_itembase.ID.herbAction1, FTK_itembase.ID.herbXp1 };
            var retVal = string.Empty;
            for (int i = 0; i < items.Length; i++)
            {
                var desc = FTKHub.Instance.GetItemDisplayName(items[i]) + ": ";
                switch(items[i])
                {
                    case FTK_itembase.ID.herbGodsbeard1:
                        desc += string.Format(FTKHub.Localized<TextMisc>("STR_HudHpGain"), m_Heal.ToString());
                        break;
                    case FTK_itembase.ID.herbPanax1:
                        desc += string.Format(FTKHub.Localized<TextMisc>("STR_poisondmg"), m_Poison.ToString());
                        break;
                    case FTK_itembase.ID.herbFocus1:
                        desc += string.Format(FTKHub.Localized<TextMisc>("STR_HudFocusGain"), m_Focus.ToString());
                        break;
                    case FTK_itembase.ID.herbAction1:
                        desc += string.Format(FTKHub.Localized<TextMisc>("STR_HudExtraAction"), m_Action.ToString());
                        break;
                    case FTK_itembase.ID.herbXp1:
                        desc += string.Format(FTKHub.Localized<TextMisc>("STR_HudXpGain"), m_Xp.ToString());
                        break;
                }
                if (i < items.Length - 1)
                {
                    desc += "\r\n";
                }
                retVal += desc;
            }
            return retVal;
        }
    }
}

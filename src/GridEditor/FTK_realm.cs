/*
 * Holds the editor-set data for one realm: weather and rain encounters, map-generation hex sets,
 * town items, sound event names, ground materials and DLC, grouped into property pages. The static
 * GetEnum turns a realm name into the ID enum. GetAssociatedRealms uses GetEnum to put this
 * realm's own ID ahead of the realms listed in m_PartOf.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
    [Serializable]
    public class FTK_realm : GEDataBase
    {
        public enum GroundMaterial
        {
            Dirt,
            Grass,
            Stone,
            Swamp,
            Snow,
            Wood,
        }

        /// <summary>
        /// None is -1, so GoldenPlains is 0 and each later member counts up by one, ending with
        /// MidnightWoods at 18; inserting or reordering members shifts the numbers of all that
        /// follow.
        /// </summary>
        public enum ID
        {
            None = -1,
            GoldenPlains,
            GuardianForest,
            ParchedWaste,
            DropstoneBadlands,
            PoisonBog,
            BurningForest,
            JungleFalls,
            WaterRealm,
            Arctic,
            FrostbitePeak,
            Tundra,
            Ocean,
            Harazuel,
            FrozenSea,
            OceanArctic,
            VolcanicIsles,
            ForestIsles,
            SeaKing,
            MidnightWoods,
        }

        //Misc

        [PropertyPage("Misc")]
        public string m_DioramaCode;

        public OverworldRealmProperties m_OverworldRealmProperties;
        public WeatherManager.StormType m_StormType;
        public WeatherManager.RainType m_RainType = WeatherManager.RainType.Normal;

        //MiniEncounters
        [PropertyPage("MiniEncounters")]
        public FTK_miniEncounter.ID[] m_RainEncounters;

        [PropertyPage("MiniEncounters")]
		public float m_ChanceOfWeatherEncounter = 0.75f;

        //MapGen
        [PropertyPage("MapGen")]
        public bool m_HasPorts;

        [PropertyPage("MapGen")]
        public bool m_IsWater;

        [PropertyPage("MapGen")]
        public HexInfo[] m_TownHexes;

        [PropertyPage("MapGen")]
        public HexInfo[] m_LandHexes;

        [PropertyPage("MapGen")]
        public HexInfo[] m_WaterHexes;

        [PropertyPage("MapGen")]
        public bool m_Allocated = true;

        [PropertyPage("MapGen")]
        public bool m_SpreadOutEnemies = true;

        //Other
        [PropertyPage("Other")]
        public FTK_itembase.ID[] m_TownStapleItems;

        /// <summary>
        /// Extra realms this realm counts as part of; GetAssociatedRealms appends them after the
        /// realm's own ID.
        /// </summary>
        [PropertyPage("Other")]
        public FTK_realm.ID[] m_PartOf;

        [PropertyPage("Other")]
        public string m_MusicEvent;

        [PropertyPage("Other")]
        public string m_ExploreSound;

        public FTK_realm.GroundMaterial m_GroundMaterial;
        public FTK_realm.GroundMaterial m_CombatGroundMaterial;

        //DLC
        [PropertyPage("DLC")]
        public FTK_dlc.ID m_DLC = FTK_dlc.ID.None;

        /// <summary>
        /// Parsing ignores case, so "goldenplains" yields GoldenPlains. An unknown or empty name
        /// throws ArgumentException, which is logged, and None is returned. Numeric text also
        /// parses, so "2" yields ParchedWaste.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            ID id = ID.None;

            try
            {
                id = (ID)(System.Enum.Parse(typeof(ID), _id, true));
            }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_realm");
            }

            return id;
        }

        /// <summary>
        /// Index 0 is always this realm's own ID, or None if m_ID names no member. m_PartOf follows
        /// in array order, and duplicates are kept.
        /// </summary>
        public System.Collections.Generic.List<ID> GetAssociatedRealms()
        {
            List<ID> ids = new List<ID>();

            ids.Add(GetEnum(this.m_ID));

            ids.AddRange(FTKUtil.ArrayToList<ID>(m_PartOf));

            return ids;
        }
    }
}

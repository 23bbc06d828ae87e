/*
 * Describes one sanctum type as editor data: its art, icon, active, inactive and light colors, its
 * related statistic, where it may spawn, whether it is skipped, and its sound event.
 */
using System;


using UnityEngine;



namespace GridEditor
{
	[Serializable]
	public class FTK_sanctumStats : GEDataBase
	{
		public enum ID
		{
			None = -1,
			Sanctum01,
			Sanctum02,
			Sanctum03,
			Sanctum04,
			Sanctum05,
			Sanctum06,
			Sanctum07,
			Sanctum08,
			Sanctum09
		}

		public enum SpawnOption
		{
			Overworld,
			Dungeon,
			Any
		}



		public GameObject m_ArtAsset;

		public GameObject m_ArtAssetGrand;

		public Sprite m_SanctumIcon;

		public Color m_SanctumColor;

		public Color m_SanctumInactiveColor;

		public Color m_SanctumLightColor;

		public FTK_sanctumStats.SpawnOption m_Spawn = FTK_sanctumStats.SpawnOption.Any;

		[PropertyPage("Stats")]
		public FTK_statistic.ID m_Stat = FTK_statistic.ID.None;

		public bool m_Ignore;

		[AudioEventCategory("GUI.wwu", "Play_gui_ex", "", "")]
		public AkEventID m_SoundID = new AkEventID();



		/// <summary>
		/// Parsing ignores case, so sanctum01 also matches. An unknown name logs a warning and
		/// yields None instead of throwing.
		/// </summary>
		public static FTK_sanctumStats.ID GetEnum(string _id)
		{
			try
			{
				return (FTK_sanctumStats.ID)Enum.Parse(typeof(FTK_sanctumStats.ID), _id, true);
			}
			catch (ArgumentException)
			{
				UnityEngine.Debug.LogWarning(_id + "- not found in FTK_sanctumStats");
				return FTK_sanctumStats.ID.None;
			}
		}
	}
}

/*
 * Holds one enemy scaling row, keyed by the ID enum: arrays of level, total health, max damage and
 * physical and magic defence, plus a gold and an XP reward tier. GetEnum turns a name into an ID,
 * and FTK_enemyScaleDB uses that to find rows.
 */
using UnityEngine;
using System;

namespace GridEditor {
	[System.Serializable]
	public class FTK_enemyScale :  GEDataBase
	{        
	    public enum ID
	    {
			None = -1,
			krakenTentacle,
			krakenTentacleMirror,
			krakenHead,
			chaosBeast,
			mimicA,
			scourgeA,
			scourgeB,
			scourgeC,
			scourgeD,
			scourgeE,
			scourgeF,
			scourgeG,
			scourgeH,
			minionScourgeB,
			minionScourgeC,
			minionScourgeD,
			minionScourgeF,
			minionScourgeH,
			minionScourgeC2,
			scourgeI,
			bisonUndead,
			fairyFountain,
			mimicClamA,
			scourgeK,
			minionScourgeK,
			scourgeJ,
			minionScourgeJ,
			minionScourgeJ2,
			bossGladiator,
			minionPanther,
			bisonGladiator,
			minionHangman,
	    }

		[PropertyPage("Display")]
		public int[] m_Level;

		[PropertyPage("HealthTotal")]
		public int[] m_HealthTotal;

		[PropertyPage("MaxDamage")]
		public float[] m_MaxDamage;

		[PropertyPage("BaseDefPhys")]
		public int[] m_BaseDefPhys;

		[PropertyPage("BaseDefMag")]
		public int[] m_BaseDefMag;

		[PropertyPage("Rewards")]
		public GameStage.GenericRewardTier m_GoldReward;
		[PropertyPage("Rewards")]
		public GameStage.GenericRewardTier m_XpReward;

	    
	    public FTK_enemyScale()
	    {
	        
	    }

		#region Table Search Tools


	    /// <summary>
	    /// Matches names without regard to case, so "KrakenHead" finds krakenHead. A name that is
	    /// not in ID is logged and mapped to None (-1) instead of throwing. A numeric string parses
	    /// to that number even when no member has it.
	    /// </summary>
	    public static ID GetEnum(string _id)
	    {
	        try
	        {
	            return (ID)System.Enum.Parse(typeof(ID), _id, true);
	        }
	        catch (System.ArgumentException)
	        {
	            Debug.LogWarning(_id + "- not found in FTK_enemyScale");
	            return ID.None;
	        }
	    }
		#endregion
	}
}

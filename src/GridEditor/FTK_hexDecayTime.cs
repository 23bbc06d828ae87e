/*
 * Holds one hex decay row, a time value keyed by an ID that runs from VerySlow to VeryFast, and
 * parses names into that ID.
 */
using UnityEngine;

namespace GridEditor {
	[System.Serializable]
	public class FTK_hexDecayTime :  GEDataBase
	{        
	    public enum ID
	    {
	   		None = -1,
	   		VerySlow,
	   		Slow,
	   		Average,
	   		Fast,
	   		VeryFast,
	    }

	    public float m_Time;

	    
	    public FTK_hexDecayTime()
	    {
	        
	    }

	    #region Table Search Tools

	    /// <summary>
	    /// Matching ignores case; an unknown name is logged and returns None (-1).
	    /// </summary>
	    public static ID GetEnum(string _id)
	    {
	        try
	        {
	            return (ID)System.Enum.Parse(typeof(ID), _id, true);
	        }
	        catch (System.ArgumentException)
	        {
	            Debug.LogWarning(_id + "- not found in FTK_hexDecayTime");
	            return ID.None;
	        }
	    }
	    #endregion
	}
}

/*
 * Defines one treasure chest table entry, with a royal flag, skin, mimic enemy and item drops. It
 * also holds its ID enum and a case-insensitive text-to-ID lookup that logs unknown names and
 * returns None for them.
 */
using UnityEngine;
using System;

namespace GridEditor
{
[System.Serializable]
public class FTK_treasureChests : GEDataBase 
{
	public bool m_RoyalChest;
	public FTK_treasureChestSkins.ID m_Skin;
	public bool m_RandomOption = true;
	public FTK_enemyCombat.ID m_MimicID = FTK_enemyCombat.ID.mimicA;
	public FTK_enemyCombat.ItemDrops m_ItemDrops;

	public enum ID
	{
		None = -1,

		treasureA = 0,
		treasureB = 1,
		treasureC = 2,
		treasureD = 3,
		treasureE = 4,
		treasureF = 5,
		treasureRoyal = 6,
		treasureSeaCave = 7,
		treasureDemonCave = 8,
		treasureLicheCrypt = 9,
		treasureHarazuel = 10, 
		treasureArmory = 11,
		treasureEndless = 12,
		treasureClamA = 13,
		treasureClamB = 14,
		treasureClamC = 15,
		treasureClamD = 16,
		treasureGraveRobber = 17,
		treasureLostCivEnd = 18,
		treasureLostCivVolcanic = 19,
		treasureArenaA = 20,
	};
	
	public static ID GetEnum(string _id)
	{
		try 
		{
			// A numeric string also parses, to the enum value with that number.
			return (ID)Enum.Parse(typeof(ID), _id, true);
		}
		catch(ArgumentException )
		{
			Debug.LogWarning(_id + "- not found in FTK_treasureChests");
			return ID.None;
		}
	}
};

};

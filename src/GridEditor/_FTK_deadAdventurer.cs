/*
 * Defines one dead adventurer table entry and an ID enum of entry names. Each entry carries spawn
 * rules, art, journal and lore links, and item drops. GetEnum turns text into an ID. MiscManager
 * reads m_Backer and m_Spawn to sort entries into its draw piles.
 */
using UnityEngine;
using System;

namespace GridEditor
{
[System.Serializable]
public class FTK_deadAdventurer : GEDataBase 
{
	public bool m_Backer;
	public string m_Name;
	public GameObject m_ArtAsset;
	public HexLand.Type m_AppearAs;
	public string m_JournalEntry;

	[LookupString(typeof(FTK_statisticDB), "m_ID", true)]
	public string m_LoreUnlock;

	/// <summary>
	/// Any lets the entry be drawn for every request. Overworld, Dungeon and Ocean limit where
	/// MiscManager accepts it.
	/// </summary>
	public SpawnOption m_Spawn = SpawnOption.Any;

	public FTK_enemyCombat.ItemDrops m_ItemDrops;

	public enum ID
	{
		None = -1,

		corpseA = 0,		
		corpseB = 1,		
		corpseC = 2,		
		corpseD = 3,		
		corpseE = 4,		
		corpseH = 5,		
        backer0A = 6, 		
        backer0B = 7,        
        backer1 = 8,        
        backer2 = 9,        
        backer3 = 10,        
        backer4 = 11,        
        backer5 = 12,        
        backer6 = 13,        
        backer7 = 14,        
        backer8 = 15,        
        backer9 = 16,
        backer10 = 17,
        backer11 = 18,
        backer12 = 19,
        backer13 = 20,
        backer14 = 21,
        backer15 = 22,
        backer16 = 23,
        backer17 = 24,
        backer18 = 25,
        backer19 = 26,
        backer20 = 27,
        backer21 = 28,
        backer22 = 29,
        backer23 = 30,
        backer24 = 31,
        backer25 = 32,
        backer26 = 33,
        backer27 = 34,
        backer28 = 35,
        backer29 = 36,
        backer30 = 37,
        backer31 = 38,
        backer32 = 39,
        backer33 = 40,
        backer34 = 41,
        backer35 = 42,
        corpseF = 43,
        corpseG = 44,
        backer36 = 45,
        backer37 = 46,
        backer38 = 47,
        backer39 = 48,
        backer40 = 49,
		
		corpseWaterA = 50,
	};

	public enum SpawnOption
	{
		Overworld,
		Dungeon,
		Any,
		Ocean
	};
	
	public static ID GetEnum(string _id)
	{
		try 
		{
			// Matching ignores case and also accepts a numeric string, so "7" gives backer0B. A
			// null or unknown name is caught here, logged and returned as None.
			return (ID)Enum.Parse(typeof(ID), _id, true);
		}
		catch(ArgumentException )
		{
			Debug.LogWarning(_id + "- not found in FTK_deadAdventurer");
			return ID.None;
		}
	}
};

};

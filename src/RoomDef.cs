using System.Collections.Generic;
using GridEditor;

// The room kinds a dungeon level is built from. A room not allowed at a level gives way to its
// replacement, or to an empty room.
public class RoomDef
{
	// What the rooms already built drew at random, so later rooms draw something else while they
	// can.
	public class RoomsSoFar
	{
		public List<string> m_Drawn = new List<string>();
	}

	public abstract class Base
	{
		public int m_MinDungeonLevel = 0;
		public Base m_Replacement;
		public List<StoryEvent.Event> m_EngageEvents;

		public virtual bool IsAllowed(GameDefinition _gdef, MiniHexDungeon _dungeon, int _dungeonLvl)
		{
			return _dungeonLvl >= m_MinDungeonLevel;
		}

		public abstract MiniHexDungeon.RoomInfo AddRoom(GameDefinition _gdef, MiniHexDungeon _dungeon, RoomsSoFar _soFar, int _difficulty, int _dungeonLvl, FTKRandom _rand);

		public virtual Base GetReplacement(GameDefinition _gdef, MiniHexDungeon _dungeon, RoomsSoFar _soFar)
		{
			return m_Replacement ?? new Fixed();
		}
	}

	// A room of one set kind: a chest, trap, door, mini encounter, exit or an empty room.
	public class Fixed : Base
	{
		public MiniHexDungeon.EncounterType m_Type = MiniHexDungeon.EncounterType.EmptyRoom;
		public List<string> m_Objects = new List<string>();
		public int m_Context = -1;

		public override MiniHexDungeon.RoomInfo AddRoom(GameDefinition _gdef, MiniHexDungeon _dungeon, RoomsSoFar _soFar, int _difficulty, int _dungeonLvl, FTKRandom _rand)
		{
			return new MiniHexDungeon.RoomInfo(m_Type, m_EngageEvents, m_Objects, m_Context);
		}
	}

	public class EnemySet : Base
	{
		public FTK_enemySet.ID m_EnemySet = FTK_enemySet.ID.None;

		public override MiniHexDungeon.RoomInfo AddRoom(GameDefinition _gdef, MiniHexDungeon _dungeon, RoomsSoFar _soFar, int _difficulty, int _dungeonLvl, FTKRandom _rand)
		{
			return new MiniHexDungeon.RoomInfo(m_EngageEvents, m_EnemySet);
		}
	}

	// m_Count dungeon enemies of the level's difficulty, or of any level when none has it.
	public class RandomEnemies : Base
	{
		public int m_Count = 2;

		public override MiniHexDungeon.RoomInfo AddRoom(GameDefinition _gdef, MiniHexDungeon _dungeon, RoomsSoFar _soFar, int _difficulty, int _dungeonLvl, FTKRandom _rand)
		{
			List<string> pool = new List<string>();
			List<string> all = new List<string>();
			foreach (FTK_enemyCombat e in FTK_enemyCombatDB.GetDB().m_Array)
			{
				if (!e.m_SpawnDungeon)
					continue;
				all.Add(e.m_ID);
				if (e.GetEnemyLevel() == _difficulty)
					pool.Add(e.m_ID);
			}
			if (pool.Count == 0)
				pool = all;
			List<string> enemies = new List<string>();
			for (int i = 0; i < m_Count; i++)
			{
				List<string> fresh = _soFar == null ? pool : pool.FindAll(x => !_soFar.m_Drawn.Contains(x));
				string pick = _rand.GetRandomElementFromList(fresh.Count > 0 ? fresh : pool);
				enemies.Add(pick);
				if (_soFar != null)
					_soFar.m_Drawn.Add(pick);
			}
			return new MiniHexDungeon.RoomInfo(m_EngageEvents, enemies.ToArray());
		}
	}
}

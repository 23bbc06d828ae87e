using System.Collections.Generic;
using GridEditor;

// One encounter of a session: its type, context (e.g. the enemy set), the enemies or objects in it,
// the events that play on engaging, how the fight starts, its extra rewards and loot texts.
public class EncounterData
{
	// Tags an encounter with the scourge whose minions fight in it.
	public class ScourgeModifier
	{
		public HauntManager.Scourge Scourge;

		public ScourgeModifier(HauntManager.Scourge _scourge)
		{
			Scourge = _scourge;
		}
	}

	public MiniHexDungeon.EncounterType EncounterType;
	public int EncounterContext = -1;
	public string[] EnemyTypes = new string[0];
	public StoryEvent.Event[] EngageEvents;
	public GameFlow.CombatType CombatStyle;
	public RewardData ExtraRewards = new RewardData();
	public OnlineText LootTitle;
	public OnlineText LootMsg;
	public List<ScourgeModifier> Modifiers = new List<ScourgeModifier>();

	public EncounterData()
	{
	}

	public EncounterData(MiniHexDungeon.EncounterType _type, int _context, string[] _enemyTypes, StoryEvent.Event[] _engageEvents, GameFlow.CombatType _combatStyle = GameFlow.CombatType.Fight, FTK_itembase.ID[] _extraLoot = null, int _gold = 0, int _xp = 0, int _chaos = 0, int _life = 0, int _lore = 0, OnlineText _lootTitle = null, OnlineText _lootMsg = null)
	{
		EncounterType = _type;
		EncounterContext = _context;
		EnemyTypes = _enemyTypes;
		EngageEvents = _engageEvents;
		Initialize(_combatStyle, _extraLoot, _gold, _xp, _chaos, _life, _lore, _lootTitle, _lootMsg);
	}

	public EncounterData(MiniHexDungeon.RoomInfo _room)
		: this(_room.m_Type, _room.m_Context, _room.m_EncounterObjects.ToArray(), _room.m_EngageEvents != null ? _room.m_EngageEvents.ToArray() : null)
	{
	}

	public void Initialize(GameFlow.CombatType _combatStyle, FTK_itembase.ID[] _extraLoot, int _gold, int _xp, int _chaos, int _life, int _lore, OnlineText _lootTitle, OnlineText _lootMsg)
	{
		CombatStyle = _combatStyle;
		ExtraRewards = new RewardData(_extraLoot, _gold, _xp, _chaos, _life, _lore);
		LootTitle = _lootTitle;
		LootMsg = _lootMsg;
	}

	public void AddModifier(ScourgeModifier _modifier)
	{
		Modifiers.Add(_modifier);
	}
}

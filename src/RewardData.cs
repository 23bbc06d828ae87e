/*
 * Rewards are summed: every Add method adds into the current totals and appends items, so one
 * instance can gather the rewards of several sources, e.g. Gold 10 plus another reward's Gold 5
 * gives 15.
 */
using System.Collections.Generic;
using GridEditor;

// Extra rewards of an encounter or session: items, gold, XP, chaos, lives and lore.
public class RewardData
{
	public List<FTK_itembase.ID> Items = new List<FTK_itembase.ID>();
	public int Gold;
	public int XP;
	public int Chaos;
	public int Life;
	public int Lore;

	public RewardData()
	{
	}

	public RewardData(RewardData _copy)
	{
		// Adding onto a new, empty instance gives the copy its own Items list, so later additions
		// to either object do not change the other.
		AddRewards(_copy);
	}

	public RewardData(FTK_itembase.ID[] _items, int _gold, int _xp, int _chaos, int _life, int _lore)
	{
		AddItems(_items);
		Gold = _gold;
		XP = _xp;
		Chaos = _chaos;
		Life = _life;
		Lore = _lore;
	}

	public void AddRewards(RewardData _rewards)
	{
		AddItems(_rewards.Items);
		Gold += _rewards.Gold;
		XP += _rewards.XP;
		Chaos += _rewards.Chaos;
		Life += _rewards.Life;
		Lore += _rewards.Lore;
	}

	public void AddReward(QuestLogicBase.Reward _type, int _amount)
	{
		// Only Gold, XP, Life and Chaos are mapped; any other reward type adds nothing.
		switch (_type)
		{
			case QuestLogicBase.Reward.Gold:
				Gold += _amount;
				break;
			case QuestLogicBase.Reward.XP:
				XP += _amount;
				break;
			case QuestLogicBase.Reward.Life:
				Life += _amount;
				break;
			case QuestLogicBase.Reward.Chaos:
				Chaos += _amount;
				break;
		}
	}

	public void AddItems(IEnumerable<FTK_itembase.ID> _items)
	{
		// A null collection is skipped, so the six-argument constructor accepts null items.
		if (_items != null)
		{
			Items.AddRange(_items);
		}
	}

	public void AddGold(int _gold)
	{
		Gold += _gold;
	}

	public void AddXP(int _xp)
	{
		XP += _xp;
	}

	public void AddLore(int _lore)
	{
		Lore += _lore;
	}
}

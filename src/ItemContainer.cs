/*
 * Keeps a count per item ID; a missing key means zero, and Remove deletes a key instead of leaving
 * it at zero. Add and Remove raise ChangeEvent after each change, so listeners refresh. CanAdd
 * weighs the total of all counts against m_Capacity, but Add does not check it, so callers ask
 * CanAdd first.
 */
using System;
using System.Collections.Generic;
using GridEditor;

// Item counts of one inventory slot, a shop's stock or the backpack. A slot with a capacity holds
// at most that many items; a capacity of 0 holds any number.
public class ItemContainer
{
	public PlayerInventory.ContainerID m_ID = PlayerInventory.ContainerID.Backpack;
	public int m_Capacity;
	public Dictionary<FTK_itembase.ID, int> m_CountDictionary = new Dictionary<FTK_itembase.ID, int>();

	public event Action<ItemContainer> ChangeEvent;

	/// <summary>
	/// Gives the same dictionary object, not a copy.
	/// </summary>
	public Dictionary<FTK_itembase.ID, int> m_ItemCounts
	{
		get { return m_CountDictionary; }
	}

	public ItemContainer()
	{
	}

	public ItemContainer(PlayerInventory.ContainerID _id, int _capacity)
	{
		m_ID = _id;
		m_Capacity = _capacity;
	}

	public void Add(FTK_itembase.ID _item, int _count = 1)
	{
		int count;
		// TryGetValue leaves count at 0 for a new item, so a first Add of 2 stores 2.
		m_CountDictionary.TryGetValue(_item, out count);
		m_CountDictionary[_item] = count + _count;
		_changed();
	}

	/// <summary>
	/// Takes away a single item. At count 1 the key is dropped, so IsEmpty and GetOne only see
	/// items that are held. An item that is not held changes nothing and raises no event.
	/// </summary>
	public void Remove(FTK_itembase.ID _item)
	{
		int count;
		if (m_CountDictionary.TryGetValue(_item, out count))
		{
			if (count > 1)
			{
				m_CountDictionary[_item] = count - 1;
			}
			else
			{
				m_CountDictionary.Remove(_item);
			}
			_changed();
		}
	}

	public int GetItemCount(FTK_itembase.ID _item, Predicate<FTK_itembase.ID> _filter = null)
	{
		int count;
		// A filter that rejects the item gives 0 even when the item is held.
		if (_filter != null && !_filter(_item))
		{
			return 0;
		}
		m_CountDictionary.TryGetValue(_item, out count);
		return count;
	}

	public bool CanAdd(FTK_itembase.ID _item)
	{
		int total = 0;
		foreach (int count in m_CountDictionary.Values)
		{
			total += count;
		}
		// Counts every item, not just distinct kinds: with capacity 5 and counts {A: 2, B: 3}, the
		// total is 5 and the result is false.
		return m_Capacity == 0 || total < m_Capacity;
	}

	public bool IsEmpty()
	{
		return m_CountDictionary.Count == 0;
	}

	/// <summary>
	/// Any one held item, in the dictionary's enumeration order; None when the container is empty.
	/// </summary>
	public FTK_itembase.ID GetOne()
	{
		foreach (FTK_itembase.ID item in m_CountDictionary.Keys)
		{
			return item;
		}
		return FTK_itembase.ID.None;
	}

	void _changed()
	{
		if (ChangeEvent != null)
		{
			ChangeEvent(this);
		}
	}
}

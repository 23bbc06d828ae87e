/*
 * Runs towns and shops. InitializeMC builds a shuffle bag of item types for each shop type and
 * sorts unlocked, droppable items into town, dungeon and night market lists. It must run before
 * any shop inventory is built, because the inventory builder filters those lists by level. Each
 * turn, UpdateTurnMC refreshes town markets and quests on the first new round or when the
 * progression tier rises. CreateNewShopInventoryForPOI stocks must-have items first, then random
 * picks per shop type. The service methods charge the POI's service cost and then apply their
 * effect.
 */
using FullInspector;
using GridEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TownManager : GameLogicManagerBase
{   

    public enum ShopType
    {
        None = -1,
		Weapon,
		Magic,
		Armor,
		All,
		Herbs,
		Scrolls,
        Candy,
        Tools,
        Consumables,
        DropArmory,
        DropAll,
        DropMagic,
        DropConsumables,
        Orbs
    }

    [InspectorDivider]
    [InspectorHeader("Service Costs")]
    public int m_BaseInnCost;
	public int m_BaseMeditationCost;
	public int m_BaseHealerCost;
	public int m_BasePriestCost;

    

	/// <summary>
	/// Maps each shop type to the item object types it sells; the All entry decides which item
	/// types go into the market lists.
	/// </summary>
	public Dictionary<ShopType, FTK_itembase.ObjectType[]> m_ShopDictionarys;
	/// <summary>
	/// Rebuilt by InitializeMC, with one shuffle bag per key of m_ShopDictionarys.
	/// </summary>
	public Dictionary<ShopType, ShuffleLootDrop> m_ShuffleDictionarys = new Dictionary<ShopType, ShuffleLootDrop> ();
    /// <summary>
    /// Indexed by a progression tier's item level in GetSimpleArmorItems.
    /// </summary>
    public FTK_itembase.ID[][] m_SimpleArmorTiers;
    public FTK_itembase.ID[] m_PortStaples;
    public FTK_itembase.ID[] m_BoatTiers;

	public FTK_itembase.ID[] m_FishMarketItems;

    [FTKSerialize]
    public List<FTK_itembase.ID> m_ActiveArtifactItems = new List<FTK_itembase.ID>();

    //Filtered Item Lists
    private List<FTK_itembase> _allTownMarketItems { get; set; }
    private List<FTK_itembase> _allDungeonMarketItems { get; set; }
    private List<FTK_itembase> _allNightMarketItems { get; set; }

	#region Init

	protected override void Awake() {
		base.Awake ();
	}

	[Serializable]
	public class ShuffleLootDrop
	{
		public int m_ShuffleIndex;
		public ShopType m_Type;
		public List<FTK_itembase.ObjectType> m_ShuffleDrops = new List<FTK_itembase.ObjectType>();

		public  ShuffleLootDrop(TownManager _manager, ShopType _shoptype)
		{
			// Copies the types so that shuffling does not reorder the shared array in
			// m_ShopDictionarys; _shoptype must be a key there.
			foreach ( var item in _manager.m_ShopDictionarys [_shoptype] ) {
				m_ShuffleDrops.Add (item);
			}
			m_Type = _shoptype;
			m_ShuffleIndex = 0;
			m_ShuffleDrops.Shuffle ();
		}

		public FTK_itembase.ObjectType GetShuffleDropType()
		{
			// With three types, calls return indices 0, 1 and 2; the fourth call finds index 3,
			// reshuffles and starts again at 0.
			if (m_ShuffleIndex >= m_ShuffleDrops.Count) {
				m_ShuffleIndex = 0;
				m_ShuffleDrops.Shuffle ();
				Debug.Log ("Shuffle " + m_Type.ToString ());
			}
			FTK_itembase.ObjectType obj = m_ShuffleDrops [m_ShuffleIndex];
			m_ShuffleIndex++;
			return obj;
		}

	}

	public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame)
	{
		// Cleared first so that a second initialization does not throw on Dictionary.Add with keys
		// already present.
		m_ShuffleDictionarys.Clear ();
		foreach ( var shop in m_ShopDictionarys.Keys ) {		
			m_ShuffleDictionarys.Add (shop, new ShuffleLootDrop (this, shop));
		}

        _fillMarketLists(_gameDef);
	}

    /// <summary>
    /// Collects every item of the All shop's object types, then drops those that are locked or
    /// listed in the game definition's don't-drop list. The three flag checks are independent, so
    /// one item can go into several market lists.
    /// </summary>
    private void _fillMarketLists(GameDefinition _gameDef)
    {
        _allTownMarketItems = new List<FTK_itembase>();
        _allDungeonMarketItems = new List<FTK_itembase>();
        _allNightMarketItems = new List<FTK_itembase>();

        List<FTK_itembase> all = new List<FTK_itembase>();

        foreach (FTK_itembase.ObjectType objectType in m_ShopDictionarys[TownManager.ShopType.All])
        {
            List<FTK_itembase> items = GameCache.Cache.Items.GetItemsByType(objectType);
            if (items != null) { all.AddRange(items); }
        }

        //All items are ready now!        
        List<FTK_itembase.ID> dontDropedItems = _gameDef.m_DontDropItems != null ? _gameDef.m_DontDropItems : new List<FTK_itembase.ID>();
        foreach (FTK_itembase item in all)
        {
            FTK_itembase.ID item_enum = FTK_itembase.GetEnum(item.m_ID);

            if (!FTK_itemsDB.GetDB().IsItemUnlocked(item_enum))
            {
                continue;
            }

            //if this item cannot drop (like quest items) then we continue (we ignore)
            if (dontDropedItems.Contains(item_enum))
            {
                continue;
            }

            if (item.m_TownMarket)
            {
                _allTownMarketItems.Add(item);
            }
            if (item.m_DungeonMerchant)
            {
                _allDungeonMarketItems.Add(item);                
            }
            if (item.m_NightMarket)
            {
                _allNightMarketItems.Add(item);                
            }
        }

        Debug.Log("Filtered Market Quantities: " + _allTownMarketItems.Count + ", " + _allDungeonMarketItems.Count + ", " + _allNightMarketItems.Count);
    }

	#endregion

	#region Turn Updates

	public override void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound)
	{
		// True only on a new round while the round count is still zero.
		var roundCount = GameFlow.Instance.m_RoundCount == 0 ? _isNewRound : false;
        
		// Every town gets its own turn update on each call, whether or not a refresh follows.
		foreach (var poi in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town))
		{
			poi.UpdateTurnMC(_isNewRound);
		}

		bool singleRefresh = false;

		if (roundCount) {
			singleRefresh = true;
        } else {
			// Otherwise a refresh needs a higher progression tier than the one stored. For
			// example, stored 1 and current 2 gives a refresh and stores 2; the next turn at tier
			// 2 does not refresh.
			var current = _gameDef.GetGameStage ().GetCurrentProgressionTier ();
			if (current > (FTK_progressionTier.ID)_gameDef.m_GameDefData.m_ProgressionTier) {
				singleRefresh = true;
				_gameDef.m_GameDefData.m_ProgressionTier = (int)current;
			}
		}

		if (singleRefresh) {
			foreach (MiniHexTown poiTown in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town))
			{
				var lv = _gameDef.GetCappedStage( poiTown.m_HexLand.m_HexInfo.m_Realm, poiTown.m_HexLand.m_HexInfo.m_StageIndex );
				
				// Market refresh is checked with 0 as its last argument; quest refresh is given
				// the town's m_QuestTaken.
				if (_gameDef.m_MarketRefresh.IsActive(poiTown, poiTown.m_MarketRefreshHistory, 0))
				{

					poiTown.UpdateMarketItems();
				}
				if (_gameDef.m_QuestRefresh.IsActive(poiTown, poiTown.m_QuestRefreshHistory, poiTown.m_QuestTaken))
				{
					poiTown.UpdateSideQuest();
				}
			}
		}
	}

	

	#endregion

	#region Light

	/// <summary>
	/// Sets the same intensity on every town POI.
	/// </summary>
	public void SetTownLight(float _intensity)
	{
		foreach( MiniHexTown hex in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town) )
		{
			hex.SetLightIntensity(_intensity);
		}
	}

	#endregion

	#region Simple ItemLists

    public List<FTK_itembase.ID> GetSimpleArmorItems(FTK_progressionTier.ID _tier)
    {
        // The tier's item level is the array index, so it has to be within m_SimpleArmorTiers.
        int tier = FTK_progressionTierDB.Get(_tier).m_ItemLevel;

        return m_SimpleArmorTiers[tier].ArrayToList();
    }

	#endregion

	#region Market Items

	/*Returns complete market item list (including inactive/unstocked)*/
    public List<FTK_itembase> GetFilteredMarketAllItems(int _level, bool _townMarket, bool _nightMarket, bool _dungeonMerch, bool _endDungeonFilter)
    {
        List<FTK_itembase> all = new List<FTK_itembase>();

        if (_townMarket)
        {
            all.AddRange(_allTownMarketItems);
        }

        if (_dungeonMerch)
        {
            all.AddRange(_allDungeonMarketItems);
        }

        if (_nightMarket)
        {
            all.AddRange(_allNightMarketItems);
        }

        // Walks backwards so that RemoveAt does not shift items that are still to be checked.
        // Level bounds are inclusive: with level 3, an item with min 1 and max 2 is removed. An
        // item in more than one selected list is kept once per list.
        for( int i=all.Count-1; i>=0; i-- )
		{
			if(_endDungeonFilter && all[i].m_FilterEndDungeon ){
				all.RemoveAt(i);
			}
			else if( _level < all[i].m_MinLevel || _level > all[i].m_MaxLevel )
			{
				all.RemoveAt(i);
			}
		}		

        return all;
    }

	//Creates a Shop inventory for a POI.
	public void CreateNewShopInventoryForPOI(MiniHexInfo _poi, List<FTK_itembase.ID> _baseItems, List<int> _shopQuantities, List<ShopType> _shops, bool _townMarket, bool _nightMarket, bool _dungeonMerch, string _marketLookup="")
	{
		// Returns before the stock is touched when the two lists differ in length, because each
		// shop is paired with the quantity at the same index.
		if (_shops.Count != _shopQuantities.Count )
		{
			Debug.LogError ("Shops and Quantities need to be the same length");
			return;
		}

		bool isEndDungeon = false;
		MiniHexDungeon dungeon;
		if (_poi is MiniHexDungeon)
		{
			dungeon = (MiniHexDungeon) _poi;
			isEndDungeon = dungeon.GetDungeonDefinition ().m_IsEndDungeon;
		}

        

		int level = GameLogic.Instance.GetGameDef().GetGameStage().GetItemLevel();

		//Clear
		_poi.m_ShopItemStock = new Dictionary<FTK_itembase.ID, int> ();
		_poi.m_ShopItemStockCurrent = new ItemContainer ();        

        //Get the MarketLookup from the gameDef (and defaults to one if not found)
        MarketProperties marketProperties = GameLogic.Instance.GetGameDef().GetMarketLookUpProperties(_marketLookup);

        //Validate first if we passed null
        if(_baseItems == null) { _baseItems = new List<FTK_itembase.ID>(); }
        
        //Must Have items
        if (marketProperties != null)
		{
			if (marketProperties.m_MustHaveItems != null)
			{
				// These are added to the caller's own list, which therefore still holds them after
				// the call.
				_baseItems.AddRange(marketProperties.m_MustHaveItems);
			}

			//Simple Armor
			if (marketProperties.m_SimpleArmor)
			{
				_baseItems.AddRange(GetSimpleArmorItems(GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTier()));
			}

			//Pipe
			if (marketProperties.m_PipeUpgrade)
			{
				_baseItems.Add(FTK_itembase.ID.pipeUpgrade);
			}
        }

        //Register all the must have items first
        foreach (FTK_itembase.ID item in _baseItems)
        {
			// Base items are registered before the random picks, so the ContainsKey check below
			// leaves them out of every shop's candidates.
			_registerShopItem(_poi, item, marketProperties);
        }            

        //Filtered List
        List<FTK_itembase> filteredList = GetFilteredMarketAllItems(level, _townMarket, _nightMarket, _dungeonMerch, isEndDungeon);

        for (int i=0; i<_shops.Count; i++)
        {

            List<FTK_itembase.ID> allItemsInShop = new List<FTK_itembase.ID>();
            
            List<FTK_itembase.ObjectType> objecttypes = m_ShopDictionarys[_shops[i]].ArrayToList();                                  

            // Candidates are matched against the stock as it stands when this shop starts, so
            // items picked by an earlier shop in the loop are skipped.
            foreach ( FTK_itembase item in filteredList )
            {
                FTK_itembase.ID item_enum = FTK_itembase.GetEnum(item.m_ID);

                //is that items' ObjectType part of the current shop
                if( !objecttypes.Contains(item.m_ObjectType) ) {continue;}

                if( _poi.m_ShopItemStock.ContainsKey(item_enum) ) {continue;}

                allItemsInShop.Add(item_enum);
            }

            //Shuffle the ones there in the current shop
            new FTKRandom().ShuffleList(allItemsInShop);

            //Get the respective count for the current shops count
            for (int j = 0; j < _shopQuantities[i]; j++)
            {
                // When a shop has fewer candidates than its quantity, it stocks only what exists:
                // a quantity of 4 with 2 candidates registers 2.
                if (j < allItemsInShop.Count)
                {
                    _registerShopItem(_poi, allItemsInShop[j], marketProperties);
                }
                else
                {
                    break;
                }
            }                                  
        }

		//Update our Current
		_poi.SyncShopStock ();

	}

    private void _registerShopItem(MiniHexInfo _poi, FTK_itembase.ID _item, MarketProperties _marketProperties)
    {
        // The first registration of an item wins; a repeat is logged and ignored.
        if (_poi.m_ShopItemStock.ContainsKey(_item))
        {
            Debug.Log(_poi.GetPOIDisplayValue() + " contains " + _item + " already.");
            return;
        }

        int shopQuantity = 0;
        int goldValue = 0;
        

        // IDs that are not in the items table are read from the weapon stats table instead.
        if (FTK_itemsDB.GetDB().IsContain(_item))
        {
            FTK_itembase itemBaseEntry = FTK_itemsDB.GetDB().GetEntry(_item);
            shopQuantity = itemBaseEntry._shopStock;
            goldValue = itemBaseEntry._goldValue;
        }
        else
        {
            FTK_weaponStats2 weaponBaseEntry = FTK_weaponStats2DB.GetDB().GetEntry(_item);
            shopQuantity = weaponBaseEntry._shopStock;
            goldValue = weaponBaseEntry._goldValue;
        }

        // A market lookup can replace the default stock for specific items.
        if ( _marketProperties != null && _marketProperties.m_ItemQuantityOverride != null &&
        _marketProperties.m_ItemQuantityOverride.ContainsKey(_item) )
        {
            shopQuantity = _marketProperties.m_ItemQuantityOverride[_item];
        }

        //Set
        _poi.m_ShopItemStock[_item] = shopQuantity;        
        // Both the base stock map and the current container get the same starting quantity.
        _poi.m_ShopItemStockCurrent.Add(_item, shopQuantity);
    }

    #endregion

    #region Service Functions    

    public void StayAtInn(CharacterOverworld _cow, MiniHexInfo _town)
    {
        //charge
        _cow.m_CharacterStats.ChangeGold(-_town.GetServiceCost(MiniHexServiceType.Inn,_cow, true), true, true, false);

        //update stats
        _cow.m_CharacterStats.m_InnQue++;

        //update cow
        _cow.OnServiceUse();
    }

    public void Meditation(CharacterOverworld _cow, MiniHexInfo _town)
    {
        //charge
        _cow.m_CharacterStats.ChangeGold(-_town.GetServiceCost(MiniHexServiceType.Meditation, _cow, true), true, true,false);

        //update stats
        _cow.m_CharacterStats.UpdateFocusPoints(_cow.m_CharacterStats.MaxFocus, true);

        //update cow
        _cow.OnServiceUse();
    }

    public void VisitHealer(CharacterOverworld _cow, MiniHexInfo _town)
    {
        //charge
        _cow.m_CharacterStats.ChangeGold(-_town.GetServiceCost(MiniHexServiceType.Healer, _cow, true), true, true,false);

        //update stats
        _cow.m_CharacterStats.PlayerFullHeal2(true);

        //update cow
        _cow.OnServiceUse();
    }

    public void VisitPriest(CharacterOverworld _cow, MiniHexInfo _town)
    {
        //charge
        _cow.m_CharacterStats.ChangeGold(-_town.GetServiceCost(MiniHexServiceType.Priest, _cow, true), true, true,false);

        //update stats
        _cow.m_CharacterStats.RemoveAllActiveCurses(true);

        //update cow
        _cow.OnServiceUse();
    }

    public void OnRepairBoat(CharacterOverworld _cow, MiniHexInfo _poi)
    {
		//Pay Cash
		int cost = _poi.GetServiceCost(MiniHexServiceType.BoatRepair,_cow, true);

		// Returns before any repair if the character cannot pay.
		if (_cow.m_CharacterStats.CanAfford(cost))
		{
			_cow.m_CharacterStats.ChangeGold(-cost, true, true,false);
        }

		else
			{
				return;
			}

		List<MiniHexBoat> nearbyBoats = _poi.GetNearbyRepairBoats();
		
        foreach (MiniHexBoat boat in nearbyBoats)
		{
            // Each boat is restored to the health value in its database entry through an RPC sent
            // to all.
            boat.RPCAllSelf("RepairBoat", boat.GetDBEntry().m_BoatHealth);

			// Sits inside the loop, so it runs once per repaired boat and not at all when no boat
			// is nearby.
			_poi.OnLeaveOrEndTurn (_cow);
		}
    }

    #endregion
}

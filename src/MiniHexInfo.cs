/*
 * Manages a point of interest that sits on one small hex of the overworld map. It keeps the
 * point's networked state, shop stock, quest destinations and visual effects, and it runs how
 * players enter, leave, fight and buy there. When the object is created over the network, Awake
 * reads the hex indices from the instantiation data and calls PlaceAt. PlaceAt detaches the point
 * from any previous HexLand and attaches it to the new one as that hex's ground or air POI. Quest
 * IDs in m_DestForQuests drive markers, diorama overrides, encounter data and range drawing. The
 * PunRPC methods keep placement, decay, unlocking and purchases consistent on every client.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using GridEditor;
using System.Linq;

/// <summary>
/// Concrete subclasses must supply _instantiateArtAsset and may override the many virtual hooks
/// below; the base versions return neutral defaults such as false, 0, 1.0f, empty lists or null.
/// </summary>
public abstract class MiniHexInfo : FTKNetworkNonMC, ISeller
{
	public bool m_Undiscoverable;
	[HideInInspector]
	[FTKSerialize] public int m_RoundCount;

	/// <summary>
	/// Compared against gStaticPOI and gRevealablePOI, copied into the hex's m_LastPOIType on
	/// attach, and used by the default GetIDString to build localisation keys.
	/// </summary>
	public MiniHexInfo.MiniHexType m_MiniHexType;
	/// <summary>
	/// AppearHex sets this false; it becomes true again only when the appear coroutine finishes and
	/// calls AssetAppeared.
	/// </summary>
	[HideInInspector] public bool m_AssetAppeared = true;
	[FTKSerialize]
	[HideInInspector] public bool m_Hidden = false;
    [HideInInspector] public bool m_BlockLocationMenu;

	/// <summary>
	/// IsScaleDownPlayer returns the negation of this flag, and OnStopAtHex adds a portrait holder
	/// to the hex only when scaling down applies or players are being carried.
	/// </summary>
	public bool m_NoPlayerScale = false; // does this POI scale down player/boat.
	/// <summary>
	/// IsOnLand returns the negation of this flag, so it decides whether AttachPOI writes this
	/// object into the hex's m_POI slot or its m_AirPOI slot.
	/// </summary>
	public bool m_AirDock = false;
	public bool m_FindLock;
    /// <summary>
    /// Set by DeactivateHex, cleared by ActivateHex, and also cleared in Awake2 so a freshly
    /// created point always starts active.
    /// </summary>
    [FTKSerialize] public bool m_Deactivated;
    [FTKSerialize] public int m_Used;
    [FTKSerialize]
    [ExplicitSync]
    public int m_Secondary;

    [FTKSerialize] public bool m_Locked;
	[HideInInspector] public bool m_Decaying;
	[FTKSerialize]
	[HideInInspector] public int m_TurnCount;
	[FTKSerialize]
	[HideInInspector] public bool m_HighlightHexOn;
	[HideInInspector] public GameObject m_ActiveFX;
	[HideInInspector] public GameObject m_HighlightFX;
	[HideInInspector] public GameObject m_LockFx;
	public GameObject m_AttachedObject;

	/// <summary>
	/// OnPlayerEnter adds each player's ID at most once, so the list records distinct visitors, not
	/// visits.
	/// </summary>
	[FTKSerialize] public List<FTKPlayerID> m_VisitedBy;
	[HideInInspector] public HexInfo m_ParentHexInfo;
	[HideInInspector] public GameObject m_WaterPoiBase;
	[HideInInspector] public HexLand m_HexLand;
    /// <summary>
    /// Holds the hex across the decay animation, because DetachPOI clears m_HexLand; DecayHexRPC2
    /// uses it to clear the decay flag and decrement the shared decay counter exactly once.
    /// </summary>
    private HexLand m_LastHexLand;
    [HideInInspector] public FollowHelper m_FollowHelper;

    public AkEventID m_EnterSoundEvent = new AkEventID();
    public AkEventID m_ExitSoundEvent = new AkEventID();

	/// <summary>
	/// Only BuyItemRPC and BuyDoneRPC remove items, and they remove from m_ShopItemStockCurrent,
	/// not from this dictionary; SyncShopStock sends both collections to other clients.
	/// </summary>
	[FTKSerialize] public Dictionary<FTK_itembase.ID, int> m_ShopItemStock = new Dictionary<FTK_itembase.ID, int>();
	[FTKSerialize] public ItemContainer m_ShopItemStockCurrent = new ItemContainer();

	public string m_EncyclopediaPageID = string.Empty;
	public bool m_HasToolTip = true;
	public bool m_IsRevealable;
	public bool m_IsCarrier;
	[FTKSerialize]
	[HideInInspector] public bool m_AllowDecay = true;
	[HideInInspector] public bool m_TakenForQuest;

	/// <summary>
	/// This list is not serialized; StateDataSerializePrepare copies the players' IDs into
	/// m_CarryingPlayersSerialized, and DeserializeFinalRPC snaps those players back onto this hex.
	/// </summary>
	[HideInInspector] public List<CharacterOverworld> m_CarryingPlayers = new List<CharacterOverworld>();
	[FTKSerialize]
	[HideInInspector] public List<FTKPlayerID> m_CarryingPlayersSerialized = new List<FTKPlayerID>();
	/// <summary>
	/// Keyed by quest ID; AddQuestMarker overwrites an existing entry for the same ID, and
	/// OnDestroy destroys every marker still held.
	/// </summary>
	[HideInInspector] public Dictionary<int, uiQuestMarker> m_QuestMarkers = new Dictionary<int, uiQuestMarker>();
	[HideInInspector]
	[FTKSerialize] public List<int> m_DestForQuests = new List<int>();
	/// <summary>
	/// Set by OnStopAtHex; OnPlayerStartLeaving closes the location menu only when the leaving
	/// character is this one.
	/// </summary>
	[HideInInspector] public CharacterOverworld m_LastStopCOW;

	[HideInInspector] public float m_DistFactor;
	[HideInInspector] public uiMarkerTimer m_MarkerTimer;
    
    /// <summary>
    /// Set by AttachGameObject from the art's AttachedObject component, if it has one;
    /// SetSelectPathVisual does nothing while it is null.
    /// </summary>
    protected AttachedObject m_cAttachedObject;

    protected abstract void _instantiateArtAsset();

    protected MiniHexInfo()
    {
    }

    public virtual bool HasMoreInfo
    {
        get
        {
            // GetMoreInfoString returns the same page ID, so extra info is offered exactly when
            // there is a non-empty page to show.
            return !string.IsNullOrEmpty(m_EncyclopediaPageID);
        }
    }
    
    /// <summary>
    /// Town returns true from the table scan. Enemy is not in gStaticPOI and returns false. A
    /// MiniEncounter whose AppearAs gives Land returns true through the second check.
    /// </summary>
    public bool IsStaticPOI()
    {
        foreach( MiniHexType type in gStaticPOI )
        {      
            if( type == m_MiniHexType )
            {
                return true;
            }
        }

        // a mini encounter that appears on land is treated as a static poi
        if (this is MiniEncounter)
        {
            if (AppearAs() == HexLand.Type.Land)
            {
                return true;
            }
        }

        return false;
    }

    #region --> [Hex Rescue]
    /// <summary>
    /// Awake2 sets these when the target hex is missing, occupied or blocked. It then skips
    /// PlaceAt, so m_HexLand stays null, _poiNeedsRescue reports true, and _getRescueHexTarget
    /// starts its search from _attemptedHexLand.
    /// </summary>
    protected bool _deserializeError { get; set; }
    protected HexLand _attemptedHexLand { get; set; }

    /// <summary>
    /// Holds all eight gStaticPOI types plus Enemy, EnemyCamp, MiniEncounter and SafeCamp; Awake2
    /// checks it once, through IsRevealablePOI, to set m_IsRevealable.
    /// </summary>
    public static MiniHexType[] gRevealablePOI = new MiniHexType[]{ MiniHexType.Town                                
                                                                  , MiniHexType.AlluringPool
                                                                  , MiniHexType.Sanctum 
                                                                  , MiniHexType.Haunt
                                                                  , MiniHexType.Dungeon 
                                                                  , MiniHexType.Utility 
                                                                  , MiniHexType.StoneHero
                                                                  , MiniHexType.Volcano 
                                                                  , MiniHexType.Enemy 
                                                                  , MiniHexType.EnemyCamp 
                                                                  , MiniHexType.MiniEncounter
                                                                  , MiniHexType.SafeCamp
                                                                  };
        
    public static MiniHexType[] gStaticPOI = new MiniHexType[]{ MiniHexType.Town 
                                                              , MiniHexType.AlluringPool
                                                              , MiniHexType.Sanctum 
                                                              , MiniHexType.Haunt
                                                              , MiniHexType.Dungeon 
                                                              , MiniHexType.Utility 
                                                              , MiniHexType.StoneHero
                                                              , MiniHexType.Volcano 
                                                              };
    
    /// <summary>
    /// These are slot positions in the network instantiation data. Slot 0 is read directly in
    /// Awake2 as the deserialising flag, slot 1 holds the big hex index and slot 2 holds the small
    /// hex index. COUNT is the number of slots, three.
    /// </summary>
    public enum InstantiationDataPOI
    {
        BigHexIndex = 1,
        SmallHexIndex = 2,
        COUNT = 3,
    }

	public static bool IsRevealablePOI(MiniHexInfo.MiniHexType _miniHexType)
	{
		foreach (MiniHexInfo.MiniHexType type in gRevealablePOI)
		{
			if (_miniHexType == type)
				return true;
		}
		return false;
	}

	public virtual bool ShowLocationMenu()
	{
		return false;
	}
    
    public virtual bool IsEncounterable()
    {
        return false;
    }

	public virtual float GetCostMultiplier(CharacterOverworld _cow)
	{
		return 1.0f;
	}

	public virtual bool CanSellItems()
	{
		return false;
	}

	/// <summary>
	/// Take an encounter quest whose GetDioramaOverride is non-empty: that code is returned
	/// whatever _level is. Otherwise the virtual GetDioramaCodeInternal decides the code.
	/// </summary>
	public virtual string GetDioramaCode(int _level = 0)
	{
		string questDioramaCode = GetQuestDioramaCode();
		if(string.IsNullOrEmpty(questDioramaCode) == false)
		{
			return questDioramaCode;
		}

		return GetDioramaCodeInternal(_level);
	}

	/// <summary>
	/// Returns null, not an empty string, when there is no encounter quest or the quest's override
	/// is empty.
	/// </summary>
	protected string GetQuestDioramaCode()
	{
		if(HasEncounterQuest())
		{
			QuestLogicBase questLogic = GetEncounterQuest();
			if(string.IsNullOrEmpty(questLogic.GetDioramaOverride()) == false)
			{
				return questLogic.GetDioramaOverride();
			}
		}
		return null;
	}

	/// <summary>
	/// The base version ignores _level and uses the diorama code of the current hex's realm, so it
	/// needs m_HexLand to be set.
	/// </summary>
	protected virtual string GetDioramaCodeInternal(int _level)
	{
		return FTK_realmDB.Get(m_HexLand.GetRealm()).m_DioramaCode;
	}

	public virtual DioramaDungeon GetDioramaPrefab(int _level)
	{
		Diorama diorama = DioramaManager.Instance.m_DioramaTable[GetDioramaCode(_level)];
		// The explicit cast throws InvalidCastException if the diorama stored under this code is
		// not a DioramaDungeon.
		DioramaDungeon rt = (DioramaDungeon)diorama;
		return rt;
	}

	public virtual bool HasEngageEvents()
	{
		return false;
	}

	public virtual bool AllowPlayerFlee()
	{
		return true;
	}

	/// <summary>
	/// Returns true as soon as one listed quest resolves and reports itself as an expired side
	/// quest; IDs that no longer resolve to a quest are skipped.
	/// </summary>
	public bool NeedsSideQuestCleanup()
	{
		if (m_DestForQuests.Count > 0)
		{
			foreach (int questID in m_DestForQuests)
			{
				QuestLogicBase questLogic = GameLogic.Instance.GetQuestByID(questID);
				if (questLogic != null && questLogic.IsExpiredSideQuest())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Applies the same test as NeedsSideQuestCleanup but collects every matching ID instead of
	/// stopping at the first.
	/// </summary>
	public List<int> GetSideQuestCleanUpIDs()
	{
		List<int> questIDs = new List<int>();
		if (m_DestForQuests.Count > 0)
		{
			foreach (int questID in m_DestForQuests)
			{
				QuestLogicBase questLogic = GameLogic.Instance.GetQuestByID(questID);
				if (questLogic != null)
				{
					if (questLogic.IsExpiredSideQuest())
						questIDs.Add(questID);
				}
			}
		}
		return questIDs;
	}

	/// <summary>
	/// Uses the first resolvable destination quest, so a quest with three encounters gives 3; with
	/// no quest the point counts as one ordinary room.
	/// </summary>
	public virtual int GetEncounterCount()
	{
		QuestLogicBase theQuest = GetFirstQuest();
		if (theQuest != null)
		{
			return theQuest.m_Encounters.Count;
		}

		//normal (non-quest) dungeon room
		return 1;
	}

	/// <summary>
	/// Works with GetEncounterCount: callers pass indexes from 0 up to that count. pEnemySetID is
	/// reset to None first, so every path assigns the out parameter.
	/// </summary>
	public EncounterData GetEncounterData(out FTK_enemySet.ID pEnemySetID, int pEncounterIndex, bool pMenuPortraitMode)
	{
		pEnemySetID = FTK_enemySet.ID.None;
		QuestLogicBase questLogic = GetFirstQuest();
		// The quest path is used only while the index is inside the quest's encounter list. With
		// two encounters, index 2 falls through to GetNonQuestEncounter.
		if (questLogic != null && pEncounterIndex < questLogic.m_Encounters.Count)
		{
			MiniHexDungeon.RoomInfo encounter = null;
			// With a quest definition, the room comes from that definition at the quest's
			// difficulty. Without one, the room is always built from m_Encounters[0], whatever
			// pEncounterIndex is, and only if that encounter lists enemy types.
			if(questLogic.HasQuestDefID())
			{
				pEnemySetID = questLogic.m_QuestDef.GetEnemySetID();
				int difficulty = questLogic.GetDifficulty();
				encounter = questLogic.m_QuestDef.GetEncounter(pEncounterIndex, difficulty);
			}
			else if(questLogic.m_Encounters[0].EnemyTypes.Length > 0)
			{
				// set enemy set id from quest logic
				pEnemySetID = questLogic.m_EnemySetID;
				encounter = new MiniHexDungeon.RoomInfo(FTKUtil.ArrayToList(questLogic.m_Encounters[0].EngageEvents), questLogic.m_Encounters[0].EnemyTypes);
			}
			// If neither branch assigned a room, an EncounterData is still built, around a null
			// room.
			return new EncounterData(encounter);
		}
		else
		{
			// create a encounter because this is not a quest
			MiniHexDungeon.RoomInfo encounter = GetNonQuestEncounter(out pEnemySetID, pEncounterIndex, pMenuPortraitMode);
			if(encounter != null)
			{
				return new EncounterData(encounter);
			}
		}
		return null;
	}

	protected virtual List<int> _getShopQuantities()
	{
		return new List<int>();
	}

	protected virtual List<TownManager.ShopType> _getShopTypes()
	{
		return new List<TownManager.ShopType>();
	}

	/// <summary>
	/// Uses one of two sources. With no market properties for the lookup key, it takes the
	/// difficulty's town staples plus the subclass's shop types and quantities. With them, staples
	/// stay empty, and shop types and quantities come from the market's m_ShopTypes.
	/// </summary>
	public virtual void GenerateShopItems(bool _townMarket, bool _nightMarket, bool _dungeonMarket, string _marketLookUp = "")
	{
		MarketProperties marketProperties = GameLogic.Instance.GetGameDef().GetMarketLookUpProperties(_marketLookUp);
		List<FTK_itembase.ID> staples = new List<FTK_itembase.ID>();
		List<TownManager.ShopType> shops = new List<TownManager.ShopType>();
		List<int> quantity = new List<int>();

		if (marketProperties == null)
		{
			staples = new List<FTK_itembase.ID>();
			if (GameFlow.Instance.GameDif.m_TownStaples != null)
			{
				 // Copying into a new list leaves the difficulty's staple collection untouched by
				 // whatever the town manager does with the list it receives.
				 staples = new List<FTK_itembase.ID>(GameFlow.Instance.GameDif.m_TownStaples);
			}

			shops = _getShopTypes();
			quantity = _getShopQuantities();
		}
		else
		{
			if(marketProperties.m_ShopTypes != null)
			{
				// Keys and Values both come from the same m_ShopTypes collection, which keeps shop
				// type i paired with quantity i for CreateNewShopInventoryForPOI.
				shops = new List<TownManager.ShopType>(marketProperties.m_ShopTypes.Keys);
				quantity = new List<int>(marketProperties.m_ShopTypes.Values);
			}
		}
		
		GameLogic.Instance.m_TownManager.CreateNewShopInventoryForPOI(this, staples, quantity, shops, _townMarket, _nightMarket, _dungeonMarket, _marketLookUp);
	}

	/// <summary>
	/// The base version has no non-quest room, so GetEncounterData returns null for a point without
	/// quest encounters unless a subclass overrides this.
	/// </summary>
	public virtual MiniHexDungeon.RoomInfo GetNonQuestEncounter(out FTK_enemySet.ID pEnemySetID, int pEncounterIndex, bool pMenuPortraitMode = false)
	{
		pEnemySetID = FTK_enemySet.ID.None;
		return null;
	}

    /// <summary>
    /// Used by Awake2 for the first placement, by rescue with broadcast to the other clients, and
    /// as an RPC target. Calling it with the hex the point already occupies and is registered in
    /// does nothing, so players are not made to exit and re-enter.
    /// </summary>
    [PunRPC]
    public void PlaceAt( int _bigHexIndex, int _smallHexIndex, bool _regenArtAsset, bool _syncQuestDestination )
    {
        HexLand dest = FTKHex.Instance.GetHexLand( _bigHexIndex, _smallHexIndex );
        if( dest == m_HexLand )
        {
            if( m_HexLand.m_POI == this ||
                m_HexLand.m_AirPOI == this )
            {
                return;
            }
        }

        // Detaching first clears this object from the old hex's slot and fires OnPlayerExit for
        // the players there, before the new hex takes it.
        if( m_HexLand )
        {
            DetachPOI(false);
        }

        if( dest.m_IsDecaying )
        {
            Debug.Log( "Warning - decaying hex" );
        }

        AttachPOI( dest, IsOnLand() );
        // The art is re-parented to the new hex only on request. Rescue passes true; Awake2 passes
        // false because the art may not exist yet.
        if( _regenArtAsset &&
            m_AttachedObject )
        {
            m_AttachedObject.transform.SetParent( m_HexLand.transform );
            m_AttachedObject.transform.localPosition = Vector3.zero;
        }
        
        // Each quest that targets this point has its destination rewritten to the new hex. A
        // marker is added only if the new hex has no marker holder yet.
        if( _syncQuestDestination )
        {
            foreach( int questID in m_DestForQuests )
            {
                var questLogic = GameLogic.Instance.GetQuestByID(questID);
                questLogic.OverrideHexLandDestination(m_HexLand.GetHexLandID());

                if (m_HexLand.m_MarkerHolder == null)
                {
                    AddQuestMarker(questID);
                }
            }
        }
    }

    /// <summary>
    /// Carriers make only the players they carry exit. Any other point makes the players on its own
    /// layer exit: for a ground point IsOnLand is true, so players not in the air exit; for an air
    /// point, players in the air exit.
    /// </summary>
    [PunRPC]
    public void DetachPOI( bool _isDestroy )
    {
        if( m_IsCarrier )
        {
            foreach( CharacterOverworld cow in m_HexLand.m_PlayersInHex )
            {
                if( m_CarryingPlayers.Contains( cow ) )
                {
                    OnPlayerExit( cow );
                }
            }
        }
        else
        {
            foreach( CharacterOverworld cow in m_HexLand.m_PlayersInHex )
            {
                if( cow.IsInAir() != IsOnLand() )
                {
                    OnPlayerExit( cow );
                }
            }
        }

        // Resets the hex to the "MMland" layer. For a ground point, the grass object is shown
        // again when the hex's realm value is 0.
        transform.parent              = null;
        m_ParentHexInfo               = null;
        m_HexLand.gameObject.layer    = LayerMask.NameToLayer("MMland");
        if( IsOnLand() )
        {
            if( (int)m_HexLand.m_HexInfo.m_Realm == 0 )
            {
                m_HexLand.m_Grass.SetActive(true);
            }
        }

        // Clears whichever slot holds this object. Afterwards m_HexLand is null, so members that
        // read the hex (IsRevealed, DeactivateHex) need a new placement first, and the next
        // ConsiderRescue will try to find one.
        if( m_HexLand.m_AirPOI == this )
        {
            m_HexLand.RemoveAirPOI();
        }
        else
        {
            m_HexLand.RemovePOI();
        }
        m_HexLand = null;
        
        if( _isDestroy )
        {
            UnityEngine.Object.Destroy( gameObject );
        }
    }

    /// <summary>
    /// The steps run in this order: register the point in the chosen slot, record its type, parent
    /// it at the hex's origin, and take the HexInfo from the hex's parent transform. Then recolour,
    /// and for ground points only, fire OnPlayerEnter for every player not in the air.
    /// </summary>
    protected void AttachPOI( HexLand _hexland, bool _isOnLand = true )
    {
        m_HexLand = _hexland;
        if( _isOnLand )
        {
            m_HexLand.m_POI = this;
        }
        else
        {
            m_HexLand.m_AirPOI = this;
        }
        m_HexLand.m_LastPOIType = this.m_MiniHexType;

        transform.parent               = m_HexLand.transform;
        transform.localPosition        = Vector3.zero;
        m_ParentHexInfo                = m_HexLand.transform.parent.GetComponent<HexInfo>();
        m_HexLand.SetPOIColor();

        if( _isOnLand )
        {
            foreach( var player in m_HexLand.m_PlayersInHex )
            {
                if( !player.IsInAir() )
                {
                    OnPlayerEnter( player );
                }
            }
        }

        FTKHub.SetOverworldLayer( gameObject );
    }

    /// <summary>
    /// Exposes the same Photon instantiation array that Awake2 reads by the InstantiationDataPOI
    /// slot positions.
    /// </summary>
    public object[] GetInstantiationData()
    {
        return m_PhotonView.instantiationData;
    }
    #endregion

    public string GetPoiLockedDisplayString()
    {
        // The point's display name is tinted with the story quest colour and placed into the
        // localised "locked" template.
        string _poiName = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, GetPOIDisplayValue());
        string rt = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_PoiIsLocked"), _poiName);
        return rt;
    }

    /// <summary>
    /// Forms the middle of localisation keys: for a Town the display key becomes "STR_TownDisplay".
    /// </summary>
    public virtual string GetIDString()
    {   
        return m_MiniHexType.ToString();
    }
    #region --> [OverWorldLogic]
    
    /// <summary>
    /// The lock effect spawns 0.05 units above the point and is parented to the art, so it needs
    /// m_AttachedObject to be set and it moves with the art.
    /// </summary>
    public void InstantiateLockFX( GameObject _prefab )
    {
        m_LockFx = (GameObject)Instantiate( _prefab, transform.position + new Vector3(0,0.05f,0), Quaternion.identity);
        m_LockFx.transform.parent = m_AttachedObject.transform;
    }

    /// <summary>
    /// Subclasses override this to set the state flags, difficulty and skill fields; the base
    /// version fills only title, effect text and colours.
    /// </summary>
    public virtual PoiProfile GetPOIProfile()
    {
        PoiProfile rt = new PoiProfile();
        rt.m_Title = GetPOIDisplayValue();
        rt.m_TitleColor = Color.green;
        rt.m_Effect = "xxxxxx";
        rt.m_EffectColor = Color.green;
        return rt;
    }
        
    public virtual void OnMouseOff()
    {
    }

    public virtual void OnMouseOver()
    {
    }

	protected virtual void ResolveInstantiationData()
	{
		//base class doesn't need to do anything
	}
    #endregion //end [OverWorldLogic]
    
    /// <summary>
    /// The true argument includes inactive children, so hidden parts of the art also lose bounce
    /// lighting, shadows and light-probe use.
    /// </summary>
    private void SetOverworldLighting()
    {
        Light[] allLight = GetComponentsInChildren<Light>( true );
        foreach( Light l in allLight )
        {
            l.bounceIntensity = 0.0f;
            l.shadows = LightShadows.None;
        }

        Renderer[] allRenderers = GetComponentsInChildren<Renderer>( true );
        foreach( Renderer r in allRenderers )
        {
            r.useLightProbes = false;
        }
    }
    
    protected virtual void LoadDBInfo()
    {
    }
    #region --> [Unity Base Override]

    /// <summary>
    /// Only objects created with Photon instantiation data run Awake2, so an instance made without
    /// that data skips registration and placement here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if( m_PhotonView.instantiationData != null )
        {
            Awake2();
        }
    }

	/// <summary>
	/// The order is fixed: read the deserialising flag, load DB info, register with FTKHex, read
	/// the hex indices, then run the ResolveInstantiationData hook. After that it adds the
	/// FollowHelper, runs the rescue check and places the point. m_IsRevealable is set last, from
	/// the type.
	/// </summary>
	public virtual void Awake2()
	{
        m_IsDeserializing = (bool)m_PhotonView.instantiationData[0];

        LoadDBInfo();
        m_Deactivated = false;
			
        FTKHex.Instance.AddPOI( this );
 
        // The two indices come from the BigHexIndex and SmallHexIndex slots, values 1 and 2 of
        // InstantiationDataPOI.
        int index1 = FTKUtil.DeserializeInt( m_PhotonView.instantiationData[FTKUtil.DeserializeInt( InstantiationDataPOI.BigHexIndex )] );
        int index2 = FTKUtil.DeserializeInt( m_PhotonView.instantiationData[FTKUtil.DeserializeInt( InstantiationDataPOI.SmallHexIndex )] );

        ResolveInstantiationData();

        m_FollowHelper = gameObject.AddComponent<FollowHelper>();
        m_FollowHelper.FollowTarget = gameObject;

        // HEX RESCUE CHECK
        var hexPosition = FTKHex.Instance.GetHexLand(new HexLandID(index1, index2));
        // Placement is refused when the hex does not exist, already holds a POI, or is Blocked.
        // MiniHexAirShip alone may go onto a Blocked hex. A refused point stays unplaced until a
        // rescue moves it.
        if (hexPosition == null || hexPosition.GetPOI() != null || 
            (!(this is MiniHexAirShip) && hexPosition.m_Type == HexLand.Type.Blocked))
        {
            _deserializeError = true;
            _attemptedHexLand = hexPosition;
            
            var replacedPOI = hexPosition != null ? hexPosition.GetPOI() : null;
            // The warning is logged only when the occupier is on the same layer, ground or air, as
            // this point.
            if (replacedPOI != null && replacedPOI.IsOnLand() == this.IsOnLand())
            {
                Debug.LogError("[MiniHexInfo.Awake2] WARNING: " + GetPOIDisplayValue() + " is attempting to occupy: " + replacedPOI.GetPOIDisplayValue());
            }
        }
        if (!_deserializeError)
        {
            PlaceAt(index1, index2, false, false);
        }

        m_IsRevealable = IsRevealablePOI(m_MiniHexType);
    }

	/// <summary>
	/// Reads the current hex, so it needs the point to be placed.
	/// </summary>
	public bool IsRevealed()
	{
		return m_HexLand.m_IsRevealed;
	}

	public virtual float GetSkillModifier(FTK_slotOutput.ID _id, CharacterOverworld _cow)
	{
		return 0f;
	}

	public void PoiEffectToggle(bool _on)
	{
		PoiEffectToggler toggle = GetComponentInChildren<PoiEffectToggler>();

		if (toggle)
		{
			toggle.Toggle(_on);
		}
	}

    public void FlashPoiFx()
    {
        Instantiate(FTKHex.Instance.m_GenericPoiFlashFx, transform.position, Quaternion.identity);
        AudioManager.Instance.AudioEvent("Play_gui_ex_poi_flash");      
    }

	/// <summary>
	/// The flash plays only when the effect is being turned on and _flash is set. The active effect
	/// is created once, parented to the art at its local origin, then just shown or hidden.
	/// </summary>
	public void ActiveFxToggle(bool _toggle, bool _flash)
	{
		if (_toggle)
		{
			if (_flash)
			{
				FlashPoiFx();
			}
		}
		
		if (m_ActiveFX == null)
		{
			m_ActiveFX = (GameObject)Instantiate(FTKHex.Instance.m_PoiActiveFX, transform.position, FTKHex.Instance.m_PoiActiveFX.transform.localRotation);
			m_ActiveFX.transform.parent = m_AttachedObject.transform;
			m_ActiveFX.transform.localPosition = Vector3.zero;
		}

		m_ActiveFX.SetActive(_toggle);
	}

	/// <summary>
	/// m_HighlightHexOn is serialized, and Initialize calls this again after deserialisation, so a
	/// highlight survives loading. The effect object is created at most once while it exists.
	/// </summary>
	public void HighlightHex(bool _on, bool _playSound)
	{
		if (_on)
		{
            m_HighlightHexOn = true;
			if (m_HighlightFX == null)
			{
				m_HighlightFX = (GameObject)Instantiate(FTKHex.Instance.m_HexHighlightFX, transform.position, Quaternion.identity);
				m_HighlightFX.transform.parent = this.transform;
			}	
			
			if (_playSound)
			{
				//play objective sound
				AudioManager.Instance.AudioEvent("Play_gui_ex_quest_objective");
			}
		}
		else
		{
            m_HighlightHexOn = false;
			if (m_HighlightFX != null)
			{
				Destroy(m_HighlightFX);
			}
		}
	}

	/// <summary>
	/// The loop walks an array copy of the marker values, so destroying markers cannot disturb
	/// iteration over m_QuestMarkers. FTKHex is checked first because it may already be gone during
	/// teardown.
	/// </summary>
	public virtual void OnDestroy()
	{
		// destroy quest markers
		if (m_QuestMarkers.Count > 0)
		{
			var questMarkers = new uiQuestMarker[m_QuestMarkers.Count];
			m_QuestMarkers.Values.CopyTo(questMarkers, 0);
			foreach (var marker in questMarkers)
			{
				if (marker)
				{
					Destroy(marker.gameObject);
				}
			}
		}
		
		if (FTKHex.Instance)
		{
			FTKHex.Instance.RemovePOI(this);
		}
	}

	/// <summary>
	/// Clears all paths and stops tracking before the sequence starts, so no movement competes with
	/// the snap.
	/// </summary>
	public void FastTravelTo(CharacterOverworld _cow)
	{
		Movement.Instance.ClearAllPaths();
		Movement.Instance.StopTracking();
		StartCoroutine(FastTravelToSequence(_cow));
	}

	/// <summary>
	/// Alluring pools are deactivated on every client first. The camera then centres on the point,
	/// and after one second one action point is spent if any remain and the character snaps onto
	/// the hex. Half a second later, movement re-engages if the movement FSM is tracking; otherwise
	/// the turn ends.
	/// </summary>
	private IEnumerator FastTravelToSequence(CharacterOverworld _cow)
	{
		if(this is MiniHexAlluringPool)
		{
			RPCAllSelf("DeactivateHex");
		}

		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0;
		m_FollowHelper.SetCameraTarget(true);
		yield return new WaitForSeconds(1f);
		if (_cow.m_CharacterStats.m_ActionPoints > 0)
		{
			_cow.UpdatePlayerAction(-1);
		}
		_cow.SnapTo(m_HexLand, false, true);
		yield return new WaitForSeconds(0.5f);
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
		{
			Movement.Instance.m_MovementFSM.SendEvent("reengageMovement");
		}
		else
		{
			FTKHub.Instance.EndTurn();
		}
	}

    public void DiscoverHex(ContinueFSM _cfsm)
	{
        GameEventManager.Instance.CheckQuestStatus(_cfsm, m_HexLand.GetHexLandID());
	}

	public virtual List<FTKPlayerID> GetLoadPartyPlayers(CharacterOverworld _source, GameFlow.CombatType _combatType = GameFlow.CombatType.Fight)
	{
		return GetNearByPlayers(_combatType, false, _source);
	}

	/// <summary>
	/// Given _id "Foo", the key becomes "STR_FooDisplay".
	/// </summary>
	public static string GetPOIDisplayValue(string _id)
	{
		string key = "STR_" + _id + "Display";
		return FTKHub.Localized<Google2u.TextLore>(key);
	}

	/// <summary>
	/// A Town with _id "X" looks up "STR_TownXDisplay".
	/// </summary>
	public static string GetPOIDisplayValue(MiniHexInfo.MiniHexType _type, string _id)
	{
		string key = "STR_" + _type.ToString() + _id + "Display";
		return FTKHub.Localized<Google2u.TextLore>(key);
	}

	public virtual string GetPOIDisplayValue()
	{
		string key = "STR_" + GetIDString() + "Display";
		return FTKHub.Localized<Google2u.TextLore>(key);
	}

	/// <summary>
	/// Shop menus use this as their title unless a subclass supplies a more specific one.
	/// </summary>
	public virtual string GetBuyMenuDisplayTitle()
	{
		// a more generic default
		return FTKHub.Localized<Google2u.TextMenu>("STR_ItemsForSale");
	}

   // this is called by network to every client making sure all clients have the latest info
    [PunRPC]
    public void UnlockMiniHex()
    {
        LockToggleMiniHex( false );    
    }
    
    //called locally
    public void LockToggleMiniHex(bool _lock)
    {
		if (m_Locked != _lock)
		{
      	m_Locked = _lock;

        if (m_LockFx)
        {
            m_LockFx.SetActive(_lock);
        }
        ActiveFxToggle(_lock, false);

        if (!_lock)
        {
            // Called directly rather than through RPC, so each client that runs this shows its own
            // unlock text.
            SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudUnlocked").ToUpper());
        }
		}
	}

	/// <summary>
	/// Broadcasts to every client, this one included, so all players see the text over this point.
	/// </summary>
	public void SpawnHudText(string _text)
	{
        RPCAllSelf("SpawnHudTextRPC", _text );
	}

	[PunRPC]
	public void SpawnHudTextRPC(string _text)
	{
		HudTextManager.Instance.SpawnOverWorld(transform.position, _text, HudTextManager.HudTextID.Status);
	}

    #endregion
	/// <summary>
	/// Both collections are flattened into index-aligned arrays for the RPC. The Keys and Values of
	/// one Dictionary enumerate in matching order, so items[i] pairs with stocks[i]. The local shop
	/// refreshes before the other clients receive the data.
	/// </summary>
	public void SyncShopStock()
	{
		FTK_itembase.ID[] currentItems = new FTK_itembase.ID[m_ShopItemStockCurrent.m_ItemCounts.Keys.Count];
		m_ShopItemStockCurrent.m_ItemCounts.Keys.CopyTo(currentItems, 0);

		int[] currentStocks = new int[m_ShopItemStockCurrent.m_ItemCounts.Values.Count];
		m_ShopItemStockCurrent.m_ItemCounts.Values.CopyTo(currentStocks, 0);

		FTK_itembase.ID[] items = new FTK_itembase.ID[m_ShopItemStock.Keys.Count];
		m_ShopItemStock.Keys.CopyTo(items, 0);
		
		int[] stocks = new int[m_ShopItemStock.Values.Count];
		m_ShopItemStock.Values.CopyTo(stocks, 0);

		_onShopRefresh();     
		RPCAllButSelf("SyncShopStockRPC", currentItems, currentStocks, items, stocks);
	}
	
	/// <summary>
	/// Clears both collections and rebuilds them from parallel arrays: items [A,B] with stocks
	/// [3,1] become A→3 and B→1.
	/// </summary>
	[PunRPC]
	public void SyncShopStockRPC(FTK_itembase.ID[] _currentItems, int[] _currentStocks, FTK_itembase.ID[] _items, int[] _maxStock)
	{
		m_ShopItemStockCurrent.m_CountDictionary.Clear();
		for (int i = 0; i < _currentStocks.Length; i++)
		{
			m_ShopItemStockCurrent.m_CountDictionary.Add(_currentItems[i], _currentStocks[i]);
		}
		
		m_ShopItemStock.Clear();
		for (int i = 0; i < _maxStock.Length; i++)
		{
			m_ShopItemStock.Add(_items[i], _maxStock[i]);
		}

		_onShopRefresh();    
	}
	
	protected virtual void _onShopRefresh()
	{
	}

	#region --> [Generic Locate/Destact Functions]
	/// <summary>
	/// Marks the character as inside a POI and records the visit once per player ID.
	/// </summary>
	public virtual void OnPlayerEnter( CharacterOverworld _cow )
	{
		_cow.EnterPOI(true);
		if (!m_VisitedBy.Contains(_cow.m_FTKPlayerID))
		{
			m_VisitedBy.Add(_cow.m_FTKPlayerID);
		}
	}

	public virtual void OnPlayerExit(CharacterOverworld _cow)
	{
		_cow.EnterPOI(false);
	}
	
	/// <summary>
	/// Only points that show a location menu react, and only for the character who last stopped
	/// here.
	/// </summary>
	public virtual void OnPlayerStartLeaving(CharacterOverworld _cow)
	{
		if (ShowLocationMenu())
		{
			if (m_LastStopCOW == _cow)
			{
                uiLocationMenuDisplay.Instance.StartShutdown();
			}
		}
	}
	#endregion

	/// <summary>
	/// Removes any turn timer, then refreshes the hex's idle state and POI colour, so it needs
	/// m_HexLand.
	/// </summary>
	public virtual void DeactivateHex()
	{
        m_Deactivated = true;

		if (m_MarkerTimer)
		{
			Destroy(m_MarkerTimer.gameObject);
		}

		m_HexLand.SetIdle();
		m_HexLand.SetPOIColor();
	}

	public virtual void ActivateHex()
	{
		m_Deactivated = false;
		m_HexLand.SetIdle();
		m_HexLand.SetPOIColor();
	}

	/// <summary>
	/// The art starts 2 units below its current position and rises back over the time that the
	/// decay-time database gives for _timeID.
	/// </summary>
	public virtual void AppearHex(FTK_hexDecayTime.ID _timeID, bool _fx = false)
	{
        float time = FTK_hexDecayTimeDB.Get(_timeID).m_Time;
        m_AssetAppeared = false;
        Vector3 start = m_AttachedObject.transform.position;
        start = new Vector3(start.x, start.y - 2f, start.z);
		TransitionHexAssetAppear(time, start, _fx);
	}

    /// <summary>
    /// Guarded by m_Decaying, so a second call for the same point does nothing. The steps run in
    /// this order: flag the hex and raise the global decay count, deactivate, run the DecayHex
    /// hook, detach, then sink the art 2.5 units and destroy the object through DecayHexRPC2.
    /// </summary>
    [PunRPC]
    public void DecayHexRPC(FTK_hexDecayTime.ID _decay)
	{
        if (!m_Decaying)
        {
            float time = FTK_hexDecayTimeDB.GetDB().GetEntry(_decay).m_Time;
            
            // The hex is cached here because DetachPOI sets m_HexLand to null.
            var lastHex = m_HexLand;
            if (m_HexLand)
            {
                m_HexLand.m_IsDecaying = true;
                GameLogic.Instance.m_DecayingHexCount++;
            }
            m_Decaying = true;
            DeactivateHex();
            DecayHex();
            DetachPOI(false);
            m_LastHexLand = lastHex;

            Vector3 destination = m_AttachedObject.transform.position;
            destination = new Vector3(destination.x, destination.y - 2.5f, destination.z);
            TransitionHexAssetDecay(time, 0f, destination, DecayHexRPC2);
        }
	}

	public virtual void DecayHex()
	{
	}

    /// <summary>
    /// The counter is decremented only if DecayHexRPC stored a hex, which balances the increment
    /// made there.
    /// </summary>
    public void DecayHexRPC2()
    {
        if (m_LastHexLand != null)
        {
            m_LastHexLand.m_IsDecaying = false;
            m_LastHexLand = null;
            GameLogic.Instance.m_DecayingHexCount--;
        }
        Destroy(gameObject);
    }

    #region --> [MiniHexState Logic]
    /// <summary>
    /// The art is hidden before the coroutine runs. It moves from _pos to where it stood when this
    /// was called, and AssetAppeared runs when it arrives.
    /// </summary>
    public void TransitionHexAssetAppear(float _time, Vector3 _pos, bool _fx)
    {
        this.m_AttachedObject.gameObject.SetActive(false);
        StartCoroutine(AppearCoroutine(_pos, m_AttachedObject.transform.position, VisualParams.Instance.m_POIAppearCurve, _time, 0f, AssetAppeared, _fx));
    }

    public void TransitionHexAssetDecay(float _time, float _delay, Vector3 _pos, System.Action f)
    {
        StartCoroutine(AppearCoroutine(m_AttachedObject.transform.position, _pos, VisualParams.Instance.m_POIDisappearCurve, _time, _delay, f, false));
    }

    /// <summary>
    /// Positions follow the curve at the elapsed fraction of the total. With 2 seconds total, 0.5
    /// seconds in gives Evaluate(0.25). The last frame may pass 1, so the end position is set
    /// exactly afterwards. A zero total skips the loop and jumps straight to the end.
    /// </summary>
    IEnumerator AppearCoroutine(Vector3 _startPos, Vector3 _endPos, AnimationCurve _curve, float _totalTime, float _delay, System.Action f, bool _fx)
    {	
		m_AttachedObject.transform.position = _startPos;

        yield return new WaitForSeconds(_delay);

        if (!this.m_AttachedObject.activeSelf)
        {
            m_AttachedObject.gameObject.SetActive(true);
        }
        float currentTime = 0f;
        while (currentTime < _totalTime)
        {
            currentTime += Time.deltaTime;
            Vector3 pos = Vector3.Lerp(_startPos, _endPos, _curve.Evaluate(currentTime / _totalTime));
            m_AttachedObject.transform.position = pos;
            yield return null;
        }

        m_AttachedObject.transform.position = _endPos;

        if (_fx)
        {
            FlashPoiFx();
        }

        if (f != null)
        {
            f();
        }
    }

    public void AssetAppeared()
    {
        m_AssetAppeared = true;
    }

    #endregion

    public bool HasEnterMenu()
    {
        // Enemy-type points and hazards have no enter menu; every other point does.
        return m_MiniHexType != MiniHexType.Enemy && !(this is MiniHexHazard) ? true : false;
    }

    /// <summary>
    /// Hides the POI colour, marks the hex undiscovered and hides the art; FindPoi undoes all
    /// three.
    /// </summary>
    public virtual void HidePoi()
    {
        m_Hidden = true;

        m_HexLand.m_POIColor.Hide();
        m_HexLand.m_IsDiscovered = false;
        m_AttachedObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// With _reveal, the hex's neighbours are also revealed, which requires m_HexLand.
    /// </summary>
    public virtual void FindPoi(bool _FX = true, bool _reveal = false)
    {
        if (_reveal)
        {
            m_HexLand.RevealNeighbor();
        }
        m_Hidden = false;

        if (m_HexLand != null)
        {   
            m_HexLand.SetPOIColor();
        }

        if (m_AttachedObject)
        {
            if (_FX)
            {
                AppearHex(FTK_hexDecayTime.ID.VerySlow);
            }
            else
            {
                AppearHex(FTK_hexDecayTime.ID.VerySlow);
            }            
            // StartCoroutine runs AppearCoroutine up to its first yield, so by now the art sits at
            // the lowered start position. Showing it here lets it be seen as it rises.
            m_AttachedObject.gameObject.SetActive(true);
        }

        SetQuestMarkerVisibility(true);
    }

	/// <summary>
	/// Runs once per turn. It advances the turn counter that the marker timer compares against,
	/// advances the round counter on new rounds, and then tries to rescue an unplaced point,
	/// broadcasting the new position.
	/// </summary>
	public virtual void UpdateTurnMC(bool _isNewRound)
	{
		m_TurnCount++;
        if (m_MarkerTimer != null)
        {
            UpdateTimer(m_TurnCount);
        }

		if (_isNewRound)
		{
			m_RoundCount++;
		}

        ConsiderRescue(true);
	}

    /// <summary>
    /// Snaps every listed party member onto this hex. For dungeons, the current player's character
    /// is recorded as the dungeon entrant, and on the master client the just-entered flag is also
    /// set.
    /// </summary>
    [PunRPC]
    public void PartyEnterHex( FTKPlayerID[] _party )
    {
        foreach( FTKPlayerID fid in _party )
        {
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( fid );
            cow.SnapToRPC( m_HexLand.m_ParentIndex, m_HexLand.m_Index, false, IsOnLand() );

            if( this is MiniHexDungeon )
            {
                if( cow == GameLogic.Instance.GetCurrentCOW() )
                {
                    GameFlow.Instance.m_DungeonEnterCow = cow;
                    GameFlow.Instance.m_DungeonEntered = (MiniHexDungeon)(this);
                    if( IsMasterClient )
                    {
                        GameFlowMC.Instance.m_JustEnterDungeon = true;
                    }
                }

                cow.SetEnteredDungeon(true);
            }
        }
    }
    
    /// <summary>
    /// Counts characters outside the load party, except those waiting to respawn in a permadeath
    /// game. Take four characters: three are loaded and the fourth awaits respawn under permadeath.
    /// The count is then 0, so the party is ready.
    /// </summary>
    protected virtual bool _isEntirePartyReady( CharacterOverworld _source )
    {
        List<FTKPlayerID> loadPartyPlayer = GetLoadPartyPlayers( _source );

        int count = 0;
        foreach( CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds )
        {
            if( loadPartyPlayer.Contains( cow.m_FTKPlayerID ) )
            {
                continue;
            }

            if( GameFlow.Instance.IsPermaDeath &&
                cow.m_WaitForRespawn )
            {
                continue;   
            }

            count++;
        }
        return count == 0;
    }

    public virtual string GetFoundInfoString()
    {
        return string.Empty;
    }

	/// <summary>
	/// Top and bottom texts use the keys "STR_&lt;id&gt;Popup" and "STR_&lt;id&gt;Lore"; the title
	/// comes from the MenuPOIDisplayValues constructor.
	/// </summary>
	public virtual MenuPOIDisplayValues GetMenuDisplayValues()
	{
		var rt = new MenuPOIDisplayValues(this);
		rt.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Popup");
		rt.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Lore");

		return rt;
	}

	public virtual string GetMoreInfoString()
	{
		return m_EncyclopediaPageID;
	}

	/// <summary>
	/// The location menu is prepared only when the stopping character is not loading.
	/// </summary>
	public virtual void OnStopAtHex(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
    {
        m_LastStopCOW = _cow;

        if (IsScaleDownPlayer() || m_CarryingPlayers.Count > 0)
        {
            m_HexLand.AddPortraitHolder();
        }

        if (!_cow.m_IsLoading)
        {
            PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
        }
    }

	/// <summary>
	/// An encounter quest skips the menu and continues at once. A locked point instead shows the
	/// locked message through the message coordinator, which takes over the continuation. Any other
	/// point also continues at once.
	/// </summary>
	public virtual void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		if(HasEncounterQuest() == true)
		{
			// Overworld won't show menu if there is encounter quest.
			_cfsm.Continue();
		}
		else if(m_Locked == true)
		{
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, new OnlineText(new OnlineText.Data(OnlineText.Data.Type.POIDLocked, m_HexLand.GetHexLandID(), false, OnlineText.Data.LocTable.TextMisc)), 0f);
		}
		else
		{
			_cfsm.Continue();
		}
	}

	public void ShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm, bool _isPeep = false)
	{
		uiLocationMenuDisplay.Instance.Show(this, _cow, null, _isStartTurn, _cfsm, _isPeep, false);
	}

	/// <summary>
	/// Only points with an encounter quest draw their combat range when the menu opens;
	/// OnHideLocationMenu clears it if any range is showing.
	/// </summary>
	public virtual void OnShowLocationMenu(CharacterOverworld _cow)
	{
		if (HasEncounterQuest())
		{
            DrawInRange(true, false, false);
		}
	}

	public void OnHideLocationMenu()
	{
		if (GameLogic.Instance.InRangeShowing)
			DrawInRange(false, false, false);
	}

	public virtual int GetCost(CharacterOverworld _cow)
	{
		return 0;
	}

	public void OnLeaveOrEndTurn(CharacterOverworld _cow)
	{
        uiLocationMenuDisplay.Instance.StartShutdown();
	}

	/// <summary>
	/// The holder is created once. The lifetime is compared against the absolute m_TurnCount, not
	/// turns since creation. With lifetime 5, the timer is destroyed when m_TurnCount reaches 5; if
	/// m_TurnCount is already 5 or more, the first update removes it.
	/// </summary>
	public virtual void CreateTimer(int _lifetime)
	{
		if (m_MarkerTimer == null)
		{
			m_MarkerTimer = (uiMarkerTimer)uiQuestMarkerManager.Instance.CreateHolder(this.m_HexLand, true);
		}

		m_MarkerTimer.m_MiniHexInfo = this;
		m_MarkerTimer.m_TurnCountFrom = _lifetime;
		UpdateTimerRPC(this.m_TurnCount);
	}

	public void UpdateTimer(int _currentTurns)
	{
		RPCAllSelf("UpdateTimerRPC", _currentTurns);
	}

    [PunRPC]
    public void UpdateTimerRPC(int _currentTurns)
    {
        m_MarkerTimer.UpdateTimer(_currentTurns);
        if (_currentTurns >= m_MarkerTimer.m_TurnCountFrom)
        {
            Destroy(m_MarkerTimer.gameObject);
        }
    }

	/// <summary>
	/// Each hex gets at most one marker holder, shared by all its markers. A marker starts hidden
	/// when the point is hidden. The quest's start round is stamped on first assignment, when it is
	/// still -1. Quests without a definition, or whose definition becomes a side quest, use the
	/// side-quest colour.
	/// </summary>
	public void AddQuestMarker(int _questID)
	{
		bool destroyable = true;
		if (m_HexLand.m_MarkerHolder == null)
		{
			// create new marker holder
			m_HexLand.m_MarkerHolder = uiQuestMarkerManager.Instance.CreateHolder(m_HexLand, false);
		}

		QuestLogicBase questLogic = GameLogic.Instance.GetQuestByID(_questID);
		uiQuestMarker questMarker = uiQuestMarkerManager.Instance.Assign(this, m_HexLand.m_MarkerHolder, m_Hidden, destroyable);
		m_QuestMarkers[_questID] = questMarker;
		questMarker.Setup(_questID);
		if (questLogic.m_CommenceAtRound == -1)
		{
			questLogic.m_CommenceAtRound = GameFlow.Instance.m_RoundCount;
		}

		if (!questLogic.HasQuestDefID() || questLogic.m_QuestDef.m_BecomeSideQuest)
		{
			questMarker.m_RawImage.color = VisualParams.Instance.m_ColorTints.m_SideQuestColor;
		}
	}

	/// <summary>
	/// The dictionary indexer throws if the ID has no marker; SetQuestMarker calls this only after
	/// finding the ID in m_DestForQuests.
	/// </summary>
	private void RemoveQuestMarker(int _questID)
	{
		uiQuestMarker marker = m_QuestMarkers[_questID];
		m_QuestMarkers.Remove(_questID);
		Destroy(marker.gameObject);
        
		if (m_HexLand && m_HexLand.m_MarkerHolder.transform.childCount == 0)
		{
			// remove this marker holder from hex land because this marker holder is on an unique hex land
			Destroy(m_HexLand.m_MarkerHolder.gameObject);
		}
	}

	/// <summary>
	/// Call locally
	/// </summary>
	/// <param name="_toggle">If set to <c>true</c> _toggle.</param>
	public void SetQuestMarkerVisibility(bool _toggle)
	{
		if (m_HexLand && m_HexLand.m_MarkerHolder)
		{
			foreach (Transform child in m_HexLand.m_MarkerHolder.transform)
			{
				child.GetComponent<uiQuestMarker>().m_RawImage.enabled = _toggle;
			}
		}
	}

	/// <summary>
	/// Adding an ID that is already listed, or removing one that is not, only logs an error, so the
	/// list and the markers stay in step.
	/// </summary>
	[PunRPC]
	public void SetQuestMarker(bool _set, int _questID)
	{
		
		if (_set)
		{		
			if (!m_DestForQuests.Contains(_questID))
			{
				m_DestForQuests.Add(_questID);
				AddQuestMarker(_questID);
			}
			else
			{
				Debug.LogError("Quest already in list");
			}
		}
		else
		{
			if (m_DestForQuests.Contains(_questID))
			{
				m_DestForQuests.Remove(_questID);
				RemoveQuestMarker(_questID);
			}
			else
			{
				Debug.LogError("Quest not in list");
			}
		}
	}
	
	public static void DeliverLootToPlayer(CharacterOverworld _cow, MiniHexDungeon.EncounterType _type, string _id, OnlineText _lootTitle, OnlineText _lootText, ContinueFSM _cfsm)
	{
		// Starts an overworld encounter session in which the given character is the sole
		// participant and its current hex is the only target.
		EncounterSessionMC.Instance.InitiateEncounterSession(_cow.m_FTKPlayerID, new FTKPlayerID[]{_cow.m_FTKPlayerID}, string.Empty, EncounterSessionMC.EncounterLocation.Overworld, string.Empty, _type, 0, new [] {_id}, new []{new HexLandID(_cow.m_HexLand)}, GameFlow.CombatType.Fight, null, 0, 0, 0, 0, 0, null, _lootTitle, _lootText, HexLandID.NullHexLandID, _cfsm);
	}

	private ContinueFSM _fightFinishedCFSM { get; set; }

	/// <summary>
	/// Closes the menu with the "fight" reason and starts combat locally. When combat ends,
	/// FightFinished continues the menu's FSM with "Continue".
	/// </summary>
	public virtual void OnFight(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay.Instance.StartShutdown("fight");
		GameFlow.Instance.LocalInitCombatSession("fight", new ContinueFSM(FightFinished, ContinueFSM.WaitClients.Self));
	}

	public void FightFinished()
	{
        uiLocationMenuDisplay.Instance.m_ContinueFSM.Continue("Continue");
	}

	public virtual bool OnFightCheck(CharacterOverworld _cow, bool _isStartTurn)
	{
		return true;
	}

	/// <summary>
	/// Entries are matched by the name of the method they invoke. The leave entry reads Leave while
	/// action points remain or auto end-turn is off. With 0 points and auto end-turn on, it reads
	/// End Turn.
	/// </summary>
	public virtual void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		switch(_entry.m_MethodInfo.Name)
		{
			case "OnLeaveOrEndTurn":
			{
				if(_cow.m_CharacterStats.m_ActionPoints > 0 || GameFlow.Instance.GetIsAutoEndTurnOverworld() == false)
				{
					_entry.m_Text0.text = FTKHub.Localized<Google2u.TextMenu>("STR_buttonLeave");
				}
				else
				{
					_entry.m_Text0.text = FTKHub.Localized<Google2u.TextMenu>("STR_buttonEndTurn");
				}
				break;
			}
		}
	}
    
    public virtual bool IsScaleDownPlayer()
    {
        return !m_NoPlayerScale;
    }

    public virtual bool IsOnLand()
    {
        return !m_AirDock;
    }

    /// <summary>
    /// Moves the point from the ground slot to the air slot of the same hex. It does nothing if the
    /// point is already airborne and refuses when it is not the ground POI or the air slot is
    /// taken.
    /// </summary>
    public void Launch()
    {
        if( m_HexLand.m_AirPOI == this )
        {
            return;
        }

        if( m_HexLand.m_POI != this )
        {
            Debug.LogError( "MiniHexInfo::Lanuch" );
            return;
        }

        if( m_HexLand.m_AirPOI != null )
        {
            Debug.LogError( "MiniHexInfo::Lanuch - cannot launch" );
            return;
        }

        m_HexLand.m_POI = null;
        m_HexLand.m_AirPOI = this;
    }

    /// <summary>
    /// Moves the point back to the ground slot. Players in the hex that it is not carrying get
    /// OnPlayerEnter, and the air slot is cleared last.
    /// </summary>
    public void Land()
    {
        if( m_HexLand.m_POI == this )
        {
            return;
        }

        if( m_HexLand.m_AirPOI != this )
        {
            Debug.LogError( "MiniHexInfo::Land" );
            return;
        }

        if( m_HexLand.m_POI != null )
        {
            Debug.LogError( "MiniHexInfo::Lanuch - cannot land" );
        }

        m_HexLand.m_POI = this;

        foreach( CharacterOverworld cow in m_HexLand.m_PlayersInHex )
        {
            if( !m_CarryingPlayers.Contains( cow ) )
            {
                OnPlayerEnter( cow );
            }
        }
        m_HexLand.m_AirPOI = null;
    }
    #region --> [Networking Members]
    /// <summary>
    /// Converts the carried characters into player IDs so that the serialized state holds only IDs.
    /// </summary>
    public override void StateDataSerializePrepare()
    {
        base.StateDataSerializePrepare();

        m_CarryingPlayersSerialized.Clear();
        foreach( CharacterOverworld cow in m_CarryingPlayers )
        {
            m_CarryingPlayersSerialized.Add( cow.m_FTKPlayerID );
        }
    }

    /// <summary>
    /// Restores the highlight through Initialize. Enemies, mini encounters, dead adventurers and
    /// airships may lack attached art; any other point logs an error without it and otherwise has
    /// its lighting adjusted.
    /// </summary>
    public override void StateDataDeserializeDone()
    {
        Initialize();
        if (!(this is MiniHexEnemy)
            && !(this is MiniEncounter)
            && !(this is MiniHexDeadAdventurer)
            && !(this is MiniHexAirShip))
        {
            if (m_AttachedObject == null)
            {
                Debug.LogError("[MiniHexInfo.StateDataDeserializeDone] ERROR NO ATTACHED OBJECT SET FOR " + GetPOIDisplayValue() + ", PLEASE FIX!");
            }
            else
            {
                SetOverworldLighting();
            }
        }
    }

	/// <summary>
	/// Runs after deserialisation has restored state. It then rebuilds markers and re-seats carried
	/// players, and the base completion call comes last.
	/// </summary>
	[PunRPC]
    public void DeserializeFinalRPC()
    {
        // Problem with serialized methods occured. Old serialized methods which have to be removed
		// before any quest is added. Otherwise, it will crash the app.
		for(int i = m_DestForQuests.Count - 1; i >= 0; --i)
		{
			QuestLogicBase quest = GameLogic.Instance.GetQuestByID(m_DestForQuests[i]);
			if(quest != null)
			{
				if(quest.HasQuestDefID() == true && quest.GetQuestDef() == null)
				{
					m_DestForQuests.RemoveAt(i);
				}
			}
		}

        // Markers need a hex to hang on, so an unplaced point keeps its quest IDs but shows no
        // markers.
        if (m_HexLand)
        {
			foreach (var quest in m_DestForQuests)
			{
				AddQuestMarker(quest);
			}
        }
             
        // Carried players missing from the live list are snapped to this hex on its layer and
        // marked as inside a POI.
        foreach( FTKPlayerID fid in m_CarryingPlayersSerialized )
        {
            CharacterOverworld cow = fid.GetCow();
            if( !m_CarryingPlayers.Contains( cow ) )
            {
                cow.SnapToRPC( m_HexLand.m_ParentIndex, m_HexLand.m_Index, false, IsOnLand() );
                cow.EnterPOI( true );
            }
        }

       base.StateDataDeserializeDone();
    }
    #endregion

    #region --> [LoadLogic]
    /// <summary>
    /// The old art is destroyed only on request; new art is parented at the local origin with
    /// _rotation degrees about the vertical axis.
    /// </summary>
    public void AttachGameObject( GameObject _go, bool _destroyOldOne = false, float _rotation = 0f )
    {
        if( m_AttachedObject )
        {
            if( _destroyOldOne )
            {
                Destroy( m_AttachedObject );
            }
        }

        if( _go )
        {
            m_AttachedObject = _go;
            m_AttachedObject.SetActive( true );
            m_AttachedObject.transform.parent = transform;
            m_AttachedObject.transform.localPosition = Vector3.zero;
			m_AttachedObject.transform.localRotation = Quaternion.Euler(0,_rotation,0);
        }

		// A land-looking point on a sea hex gets a water base under its art, except for None,
		// Boat, AirShip, Enemy and EnemyCamp.
		if (m_HexLand && m_HexLand.m_Type == HexLand.Type.Sea &&
            m_MiniHexType != MiniHexType.None &&
            m_MiniHexType != MiniHexType.Boat && 
            m_MiniHexType != MiniHexType.AirShip && 
            m_MiniHexType != MiniHexType.Enemy && 
            m_MiniHexType != MiniHexType.EnemyCamp && 
            AppearAs() == HexLand.Type.Land)
        {
            m_WaterPoiBase = (GameObject)Instantiate(FTKHex.Instance.m_WaterPoiBase, m_AttachedObject.transform.position, Quaternion.identity);
            m_WaterPoiBase.transform.parent = m_AttachedObject.transform;
        }

        // From here on m_AttachedObject must be set, because its components are read and its
        // lighting is adjusted.
        m_cAttachedObject = m_AttachedObject.GetComponent<AttachedObject>();
        if (m_cAttachedObject) 
        {
            m_cAttachedObject.AttachTo(this);
        }

		HideInOverworld hideInOverworld = m_AttachedObject.GetComponent<HideInOverworld>();
		if(hideInOverworld)
		{
			hideInOverworld.m_HideInOverworld.gameObject.SetActive(false);
		}

        SetOverworldLighting();
    }

    /// <summary>
    /// Called from StateDataDeserializeDone, so only serialized state, such as the highlight flag,
    /// is re-applied here.
    /// </summary>
    public virtual void Initialize()
    {
        if (m_HighlightHexOn)
        {
            HighlightHex(true, false);
        }
    }

    public virtual HexLand.Type AppearAs()
    {
        return HexLand.Type.Land;
    }

    /// <summary>
    /// The source character always comes first. Attacks add supporters, while Defend and FightSolo
    /// add them only when the source uses a boat for the encounter. Without _forceIncludeAllParty,
    /// supporters come from main-target hexes, and from travelable extra-target hexes when the
    /// character is in support range.
    /// </summary>
    public List<FTKPlayerID> GetNearByPlayers( GameFlow.CombatType _initiative, bool _forceIncludeAllParty, CharacterOverworld _sourceCow )
    {
        int radius = GameLogic.Instance.GetCombatRadius( m_HexLand );

        List<HexLand> mainTargets = new List<HexLand>();
		List<HexLand> extraTargets = new List<HexLand>();

		m_HexLand.GetCombatRange(_sourceCow, radius, true, mainTargets, extraTargets);

		// A boat the source left before the encounter counts as a main target, even outside the
		// computed range.
		if(_sourceCow.m_BoatBeforeEncounter.m_WasOnBoat)
		{
			HexLand boatHexLand = _sourceCow.m_BoatBeforeEncounter.m_WasBoatHex.GetHexLand();
			if(mainTargets.Contains(boatHexLand) == false &&
				extraTargets.Contains(boatHexLand) == false)
			{
				mainTargets.Add(boatHexLand);
			}
		}

		// New logic to determine who is involved
        List<FTKPlayerID> rt = new List<FTKPlayerID>();
		rt.Add(_sourceCow.m_FTKPlayerID);

		bool addSupportPlayers = false;
		// Defender doesn't get to pick if he is in a boat or not. He has to be in a boat if possible.
		if(_initiative == GameFlow.CombatType.Defend ||
         	(_initiative == GameFlow.CombatType.FightSolo))
		{
			if(_sourceCow.UseBoatForCombatEncounter() == true)
			{
				addSupportPlayers = true;
			}
		}
		else
		{
			addSupportPlayers = true;
		}

		if(addSupportPlayers == true)
		{
			// Forcing the whole party ignores range and the dungeon check: every character not
			// awaiting respawn passes the air test and is added.
			if(_forceIncludeAllParty)
		   {
		       foreach( CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds )
		       {
		           if(rt.Contains(cow.m_FTKPlayerID) == true)
		           {
		               continue;
		           }
				
		           if( cow.m_WaitForRespawn == false )
		           {
		               if( !cow.IsInAir() || !cow.IsInAirShip() )
		               {
		                   // ignore players in airship
		                   rt.Add( cow.m_FTKPlayerID );
		               }
		           }
		       }
		   }
		   else
		   {
				foreach(HexLand hexLand in mainTargets)
				{
					foreach( CharacterOverworld cow in hexLand.m_PlayersInHex )
					{
						if(rt.Contains(cow.m_FTKPlayerID) == true)
						{
							continue;
						}
						
						if( cow.m_WaitForRespawn == false &&
							cow.IsInDungeon() == false)
						{
							if( !cow.IsInAir() || !cow.IsInAirShip() )
							{
								// ignore players in airship
								rt.Add( cow.m_FTKPlayerID );
							}
						}
					}
				}

				foreach(HexLand hexLand in extraTargets)
				{
					if(hexLand.CanTravel() == true && hexLand.m_PlayersInHex.Count > 0)
					{
						foreach( CharacterOverworld cow in hexLand.m_PlayersInHex )
						{
							if(rt.Contains(cow.m_FTKPlayerID) == true)
							{
		                   		continue;
		               		}

							if(cow.IsInSupportCombatRange() == true)
							{
		                    	if( !cow.IsInAir() || !cow.IsInAirShip() )
		                    	{
		                        	// ignore players in airship
		                        	rt.Add( cow.m_FTKPlayerID );
		                    	}
							}
						}
					}
				}
		   }
		}
        return rt;
    }

    /// <summary>
    /// Removes the item and confirms the purchase to every client only while stock remains, so the
    /// second of two requests for the last item is dropped.
    /// </summary>
    [PunRPC]
    public void BuyItemRPC(FTKPlayerID _fid, FTK_itembase.ID _item, int _cost, bool _isEquip)
    {
        if( m_ShopItemStockCurrent.GetItemCount(_item, null) > 0 ) // resolve race condition, two players buying the last item            
        {
            m_ShopItemStockCurrent.Remove(_item);
            RPCAllSelf( "BuyDoneRPC", _fid, _item, _cost, _isEquip );
        }
    }

    [PunRPC]
    public void BuyDoneRPC(FTKPlayerID _fid, FTK_itembase.ID _item, int _cost, bool _isEquip)
    {
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
        // Gold is deducted on every client, so each copy of the character's stats stays the same.
        cow.m_CharacterStats.ChangeGoldRPC(-_cost, true, true, false);

        bool doRemove = true;
        if( this is MiniEncounter )
        {
            MiniEncounter enc = (MiniEncounter)this;
            // A purchase from a mini encounter whose type name contains "merchant", in any letter
            // case, triggers the backpack merchant lore reveal.
            if( enc.m_Type.ToString().ToLower().Contains( "merchant" ) )
            {
                FTK_statisticDB.Get(FTK_statistic.ID.STAT_LU_BACKPACKMERCHANT).DoLoreReveal();
            }
        }
        else if( this is MiniHexDungeon )
        {
            DioramaDungeon diorama = EncounterSession.Instance.GetDioramaDungeon();
            if( diorama.m_DungeonEncounter.m_EncounterObject )
            {
                diorama.m_DungeonEncounter.m_EncounterObject.OnPlayerInteract();
            }
        }
        else if( this is MiniHexUtility )
        {
            MiniHexUtility hexUtil = (MiniHexUtility)this;
            if(hexUtil.m_ID == FTK_utility.ID.NightMarket)
            {
                StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_NIGHT_MARKET_PURCHASES);
            }
        }

        if( cow.IsOwner )
        {
            bool giveItem = true;
            // On the owner's client, a boat with a free water neighbour is spawned on the first
            // water neighbour without a POI instead of going to the backpack, and the shop menus
            // close. With no free water neighbour, the boat goes into the backpack as an item.
            if( FTK_itembase.IsBoatItem( _item ) &&
                m_HexLand.HasVacantWaterNeighbor() )
            {
                giveItem = false;
                foreach( HexLand neigh in m_HexLand.m_Neighbors )
                {
                    if( neigh && neigh.IsWater() && 
                        !neigh.HasPOI() )
                    {
                        GameFlowMC.Instance.RPC( "SpawnBoatHex", neigh.m_ParentIndex, neigh.m_Index, _item, cow.m_CharacterStats.m_ColorMain );
                        if( FTKUI.Instance.m_PopupMenu.IsShowing( uiPopupMenu.MenuType.Shop ) )
                        {
                            FTKUI.Instance.m_PopupMenu.Hide();
                        }
                        uiLocationMenuDisplay.Instance.StartShutdown();
                        uiBuyMenuHud.Instance.NoItemSelected();
                        FTKUI.Instance.m_ItemCardDisplay.CloseImmediately(false);
                        break;
                    }
                }
            }
            
            if( FTK_itembase.IsPipeItem(_item) )
            {
                giveItem = false;            
            }

            if( giveItem )
            {
                cow.AddItemToBackpack( _item, true );
                if (_isEquip)
                {
                    if( PlayerInventory.CanForceEquip( _item ) )
                    {
                        cow.ForceEquip( _item, false );
                    }
                    else
                    {
                        cow.EquipItem(_item, false);
                    }
                }
            }
        }

        // Pipe items never enter the backpack; every client sets the new pipe instead, and stock
        // is not decremented for them.
        if( FTK_itembase.IsPipeItem( _item ) )
        {
            FTK_pipe.ID pipid = FTK_pipe.GetEnum( FTK_pipeDB.GetDB().GetPipeEntryFromItem( _item ).m_ID );
            cow.m_CharacterStats.SetNewPipe( pipid );
            doRemove = false;
        }

        // Clients that do not own this point mirror the stock removal that BuyItemRPC made where
        // the purchase was handled.
        if (!IsOwner)
        {
            if (doRemove)
            {
                m_ShopItemStockCurrent.Remove(_item);
            }
		}
    }

    #endregion

    #region Quest Encounter

	public virtual bool CanTravel()
	{
		return true;
	}

    public bool HasEncounterQuest()
    {
        return GetEncounterQuest() != null;
    }


    /// <summary>
    /// Returns the first listed quest that has encounters, while GetFirstQuest returns the first
    /// one that resolves at all. With IDs [5, 9], where quest 5 has no encounters and quest 9 has
    /// two, this gives 9 and GetFirstQuest gives 5.
    /// </summary>
    public QuestLogicBase GetEncounterQuest()
    {
        if (m_DestForQuests == null || m_DestForQuests.Count == 0)
        {
            return null;
        }

        foreach (int id in m_DestForQuests)
        {
            QuestLogicBase q = GameLogic.Instance.GetQuestByID(id);
            if (q != null && q.m_Encounters.Count > 0)
            {
                return q;
            }
        }
       return null;
    }

    public QuestLogicBase GetFirstQuest()
    {
        foreach (int id in m_DestForQuests)
        {
            if (GameLogic.Instance.GetQuestByID(id) != null)
            {
                return GameLogic.Instance.GetQuestByID(id);
            }
        }
        return null;
    }

   public virtual bool ShowInRange()
   {
       return HasEncounterQuest();
   }

   /// <summary>
   /// Encounter-quest points always draw a combat range. Otherwise non-arena utilities, boats and
   /// airships draw a pickup range, and all other points a combat range.
   /// </summary>
   public void DrawInRange( bool _on, bool _delay, bool _enemyAmbushed )
   {      
        int radius = GetInRangeRadius(_enemyAmbushed);
        bool bonus = GetInRangeBonus(_enemyAmbushed);
		if(HasEncounterQuest())
		{
			m_HexLand.m_InRangeDrawer.SetCombat(GameLogic.Instance.GetCurrentCOW(), this, _on, radius, _delay, bonus);
		}
		else
		{
            bool showCombat = true;
            if (this is MiniHexUtility)
            {
                MiniHexUtility utility = (MiniHexUtility)this;
                if (!utility.IsArena())
                {
                    showCombat = false;
                }
            }
            else if (this is MiniHexBoat || this is MiniHexAirShip)
            {
                showCombat = false;
            }

            if (showCombat)
            {
                m_HexLand.m_InRangeDrawer.SetCombat(GameLogic.Instance.GetCurrentCOW(), this, _on, radius, _delay, bonus);
            }
            else
            {
                m_HexLand.m_InRangeDrawer.SetPickup( this, _on, radius, _delay );
            }
		}
   }

    public virtual int GetInRangeRadius(bool _enemyAmbushed)
    {
        return GameLogic.Instance.GetCombatRadius(m_HexLand);
    }

    public virtual bool GetInRangeBonus(bool _enemyAmbushed)
    {
        return true;
    }

    public virtual void GetPickupRange( List<HexLand> _list )
    {}

    #endregion

    #region Services
	public virtual List<MiniHexServiceType> GetServices()
    {
        return new List<MiniHexServiceType>();
    }

    public virtual int GetServiceCost(MiniHexServiceType _serviceType, CharacterOverworld _cow, bool _priceScale)
    {
        Debug.LogErrorFormat("Has no service {0}", _serviceType);
        return 0;
    }
  
    /// <summary>
    /// Boat repair needs a damaged boat on a neighbouring hex, and reclaim needs any neighbouring
    /// boat; every other service counts as available.
    /// </summary>
    public bool ServiceAvailable(MiniHexServiceType _serviceType)
    {
        switch (_serviceType)
        {
            case MiniHexServiceType.BoatRepair:
            {
                return GetNearbyRepairBoats().Count > 0;
            }
            case MiniHexServiceType.BoatReclaim:
            {
                return GetNearbyBoats().Count > 0;
            }
        }

        return true;
    }

    public List<FTK_itembase.ID> GetBoatItemsForSale()
    {
        GameStage stage = GameLogic.Instance.GetGameDef().GetRealmStage(m_HexLand.m_HexInfo.m_Realm, m_HexLand.m_HexInfo.m_StageIndex);
        // The stage's tier range is clamped to the tier table. With from -1, to 5 and four tiers,
        // indices 0 to 3 are offered; a range with from greater than to offers none.
        int min = Mathf.Max(stage.m_PortBoatLvlFrom, 0);
        int max = stage.m_PortBoatLvlTo;
        max = Mathf.Min(max, GameLogic.Instance.m_TownManager.m_BoatTiers.Length - 1);

        List<FTK_itembase.ID> boats = new List<FTK_itembase.ID>();
        for (int i = min; i <= max; i++)
        {
            boats.Add(GameLogic.Instance.m_TownManager.m_BoatTiers[i]);
        }

        return boats;
    }
   
    public List<MiniHexBoat> GetNearbyBoats()
    {
        List<MiniHexBoat> boats = new List<MiniHexBoat>();
        // Only neighbours' ground slots are checked, and missing neighbours are skipped.
        foreach (HexLand hex in m_HexLand.m_Neighbors)
        {
            if (hex && 
                hex.m_POI && 
                hex.m_POI is MiniHexBoat)
            {
                MiniHexBoat boat = (MiniHexBoat)hex.m_POI;
                boats.Add(boat);
            }
        }
        return boats;
    }

    public List<MiniHexBoat> GetNearbyRepairBoats()
    {
        List<MiniHexBoat> boats = new List<MiniHexBoat>();
        foreach (HexLand hex in m_HexLand.m_Neighbors)
        {
            if (hex &&
                hex.m_POI &&
                hex.m_POI is MiniHexBoat)
            {
                MiniHexBoat boat = (MiniHexBoat)hex.m_POI;
                // A boat counts as damaged while its health is below the maximum in its database
                // entry.
                if (boat.m_Health < boat.GetDBEntry().m_BoatHealth)
                {
                    boats.Add(boat);
                }
            }
        }
        return boats;
    }
    #endregion

    public void SetSelectPathVisual(bool _set)
    {
        if (m_cAttachedObject)
        {
            m_cAttachedObject.SetHighlight(_set);
        }
    }
    #region --> [HexRescue/Safety Logic]
    /// <summary>
    /// Does nothing while the point is placed; the base only treats a point without a hex as
    /// needing rescue.
    /// </summary>
    public void ConsiderRescue(bool _broadCast)
    {
        if (_poiNeedsRescue())
        {
            _performPoiRescue(_broadCast);
        }
    }

    protected virtual bool _poiNeedsRescue()
    {
        if (this.m_HexLand == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Places the point locally first, then on the other clients when broadcasting, with the art
    /// re-parented and quest destinations rewritten. If no valid hex is found, the point stays
    /// unplaced and is tried again on the next call.
    /// </summary>
    protected virtual void _performPoiRescue(bool _broadcast)
    {
        HexLand newHexLand = _getRescueHexTarget();
        if (newHexLand)
        {
            this.PlaceAt(newHexLand.m_HexInfo.m_Index, newHexLand.m_Index, true, true);
            if (_broadcast)
            {
                RPCAllButSelf("PlaceAt", newHexLand.m_HexInfo.m_Index, newHexLand.m_Index, true, true);
            }
        }
    }

    protected virtual HexLand _getRescueHexTarget()
    {
        // The search starts from the current hex, or from the hex that Awake2 could not use, and
        // takes its candidates from _validateHexRescueTarget.
        HexLand.Locator locator = new HexLand.Locator(this.m_HexLand != null ? this.m_HexLand : this._attemptedHexLand, _validateHexRescueTarget, 25);
        locator.Locate();
        return locator.GetValid();
    }

    /// <summary>
    /// this is for the next target selection, if it doesn't fit the critria that expand...
    /// </summary>
    protected bool _validateHexRescueTarget(HexLand pHex, HexLand.Locator pLocator)
    {
        // A target must have no players, no POI, and be travelable by land.
        return !pHex.ContainsPlayers() && pHex.GetPOI() == null && pHex.CanTravelLandOnly();
    }
    #endregion

    [Serializable]
    public class MenuPOIDisplayValues
    {
        public string m_Title;
        public Color m_TitleColor;
        public string m_Top;
        public string m_Bottom;

        /// <summary>
        /// The title comes from the point's display name in white; GetMenuDisplayValues fills the
        /// top and bottom texts.
        /// </summary>
        public MenuPOIDisplayValues(MiniHexInfo _poi)
        {
            m_Title = _poi.GetPOIDisplayValue();
            m_TitleColor = Color.white;
        }
    }

    public class PoiProfile
    {
        public bool m_StateActive;
        public bool m_StateCleared;
        public bool m_StateDestination;
        public bool m_StateLocked;
        public bool m_StateStar;
        public bool m_StateWarning;
        public bool m_StateMultiEnemy;
        public bool m_StateDifficulty;
        public int m_StateDifficultyValue;
        public string m_Title = string.Empty;
        public Color m_TitleColor = Color.white;
        public string m_Effect = string.Empty;
        public Color m_EffectColor = Color.white;
        public FTK_weaponStats2.SkillType m_SkillRequired = FTK_weaponStats2.SkillType.none;

        public PoiProfile()
        {
        }
    }

    /// <summary>
    /// Each member has an explicit number, so its value stays the same if members are reordered.
    /// None is -1, and COUNT is 21, one past AirShip.
    /// </summary>
    public enum MiniHexType
    {
        None = -1,
        Town = 0,
        AlluringPool = 1,
        Sanctum = 2,
        Haunt = 3,
        Dungeon = 4,
        Utility = 5,
        Enemy = 6,
        Poison = 7,
        SafeCamp = 8,
        Boat = 9,
        Fire = 10,
        StoneHero = 11,
        Portal = 12,
        Volcano = 13,
        FortuneTeller = 14,
        DeadAdventurer = 15,
        EnemyCamp = 16,
        MiniEncounter = 17,
        Chaos = 18,
        Curse = 19,
        AirShip = 20,
        COUNT = 21,
    }
}

/*
 * Models one tile of the overworld hex map as a Unity component. Each tile holds its terrain type,
 * a ground and an air point of interest, the players standing on it, its cloud cover and its
 * highlight meshes. Most queries walk the m_Neighbors array, either one step away (shore, flee,
 * walk and sneak checks) or recursively through GetRange, which the combat, reveal and effect
 * ranges build on. The nested Locator and GetMyClearRadius grow outward ring by ring, and FindPath
 * runs a capped A* search using IsPathConnected for allowed steps and Distance for costs.
 * m_Neighbors and m_NeighborCount must be filled before any of these queries run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HexLand : MonoBehaviour {

	/// <summary>
	/// Static predicates with the Func&lt;HexLand,bool&gt; shape, so they can be passed to
	/// GetMyClearRadius or similar filters when choosing where a point of interest may go.
	/// </summary>
	public static class Helpers {
		/// <summary>
		/// Accepts only Land hexes that are unoccupied, with neither a ground nor an air point of
		/// interest, since GetPOI returns either one.
		/// </summary>
		public static bool IsValidPoiTargetLand(HexLand pHexLand){
			if(pHexLand.m_Type != Type.Land) return false;
			if(pHexLand.GetPOI() != null) return false;
			if(pHexLand.ContainsPlayers()) return false;

			return true;
		}

		/// <summary>
		/// A sea target must also be away from the map edge and must not touch a non-water
		/// neighbor, so boats or sea POIs never land on the rim or against a coast.
		/// </summary>
		public static bool IsValidPoiTargetWater(HexLand pHexLand){
			if(pHexLand.m_Type != Type.Sea) return false;
			if(pHexLand.IsOnMapEdge()) return false;
			if(pHexLand.IsShoreWater()) return false;
			if(pHexLand.GetPOI() != null) return false;
			if(pHexLand.ContainsPlayers()) return false;

			return true;
		}

		/// <summary>
		/// Looser than the two checks above: any non-blocked hex passes, and sea hexes must also
		/// pass the stricter water rules.
		/// </summary>
		public static bool IsValidPoiTarget(HexLand pHexLand){
			if(pHexLand.m_Type == Type.Blocked) return false;
			if(pHexLand.m_Type == Type.Sea && !IsValidPoiTargetWater(pHexLand)) return false;

			if(pHexLand.GetPOI() != null) return false;
			if(pHexLand.ContainsPlayers()) return false;

			return true;
		}

		public static bool SeaPOIHexValidator(HexLand pHex){
			if(pHex.IsOnMapEdge()) return false;
			if(pHex.IsShoreWater()) return false;
			// Looks at the first water neighbor for land hexes, so a land hex passes only if it
			// lies next to a water body bigger than 3; a land hex with no water neighbor gets 0
			// and fails.
			if(pHex.GetNearestWaterBodySize() <= 3) return false;
			return true;
		}

		/// <summary>
		/// Used on ring hexes rather than the centre, so only sea hexes on the map edge break the
		/// radius; land and blocked hexes pass.
		/// </summary>
		public static bool SeaPOIRadiusValidator(HexLand pHex){
			if(pHex.m_Type == Type.Sea && pHex.IsOnMapEdge()) return false;
			return true;
		}

		public static bool SeaFarFromShoreRadiusValidator(HexLand pHex){
			if(pHex.m_Type == Type.Sea && pHex.IsOnMapEdge()) return false;
			if(pHex.IsShoreWater()) return false;
			return true;
		}

		public static bool CanTravelLandOnlyValidator(HexLand pHex){
			if(!pHex.CanTravelLandOnly()) return false;
			return true;
		}
	}

	/// <summary>
	/// Breadth-first search outward from StartHex, one ring per recursion step, collecting hexes
	/// for which the IsValid callback returns true. The callback also receives the Locator, so it
	/// can read StartHex or MaxIterations.
	/// </summary>
	public class Locator {
		public Func<HexLand,Locator,bool> IsValid;
		/// <summary>
		/// -1 means no limit; otherwise this is the number of rings (batches) checked before the
		/// search gives up.
		/// </summary>
		public int MaxIterations = -1;
		int _numIterations = 0;
		public HexLand StartHex { get; private set; }

		bool _stopOnFirstValid = true;
    	/// <summary>
    	/// Keys come from _getId rather than the HexLand reference, so two hexes with the same
    	/// parent and index count as one.
    	/// </summary>
    	HashSet<float> _checkedHexes = new HashSet<float>();
    	List<HexLand> _currentBatch = new List<HexLand>();
    	List<HexLand> _nextBatch = new List<HexLand>();
		List<HexLand> _validHexLand = new List<HexLand>();

		public Locator(HexLand pStartHex, Func<HexLand,Locator,bool> pIsValid, int pMaxIterations = -1){
			this.StartHex = pStartHex;
			this.MaxIterations = pMaxIterations;
			this.IsValid = pIsValid;
		}

		/// <summary>
		/// Each call wipes previous results, so lists from GetAllValid are emptied by the next
		/// Locate. The first batch is the start hex plus all its neighbors, so ring 0 and ring 1
		/// are checked together in the first iteration.
		/// </summary>
		public void Locate(bool pStopOnFirst = true){
			this._stopOnFirstValid = pStopOnFirst;
			this._validHexLand.Clear();
			this._checkedHexes.Clear();
			this._currentBatch.Clear();
			this._nextBatch.Clear();

			this._currentBatch.Add(this.StartHex);
			this._currentBatch.AddRange(this.StartHex.m_Neighbors);
			this._checkCurrentBatch();
		}

		/// <summary>
		/// Returns the Locator's own list, not a copy, so later Locate calls change what callers
		/// hold.
		/// </summary>
		public List<HexLand> GetAllValid(){
			return _validHexLand;
		}

		/// <summary>
		/// With stop-on-first, this is the first valid hex in batch order; otherwise it is just the
		/// earliest one found.
		/// </summary>
		public HexLand GetValid(){
			if(_validHexLand.Count > 0) return _validHexLand[0];
			return null;
		}

		/// <summary>
		/// Recurses once per ring. The search stops when a batch comes out empty or MaxIterations
		/// is reached.
		/// </summary>
		void _checkCurrentBatch(){
			// A ring counts toward MaxIterations even if every hex in it was checked before. For
			// example, with MaxIterations 30 at most 30 batches are examined.
			if(MaxIterations == -1 || _numIterations < MaxIterations){
				_numIterations ++;
				foreach(var x in _currentBatch){
					var id = this._getId(x);
					if(!_checkedHexes.Contains(id)){
						this._checkedHexes.Add(id);

						// Only invalid hexes are expanded. The search never grows past a valid
						// hex, so with pStopOnFirst false the results are valid hexes on the
						// frontier of an invalid region, not every valid hex in reach.
						var isValid = this._isValid(x);
						if(isValid){
							this._validHexLand.Add(x);
							if(this._stopOnFirstValid){
								this._afterLocate();
								return;
							}
						}else{
							foreach(var n in x.m_Neighbors){
								var nId = this._getId(n);
								// _nextBatch is not checked for duplicates, so a hex reached from
								// two parents can appear twice. The _checkedHexes test in the next
								// ring skips the second copy.
								if(!_currentBatch.Contains(n) && !_checkedHexes.Contains(nId))
									this._nextBatch.Add(n);
							}
						}
					}
				}
				// Copied into a fresh list because _nextBatch is cleared and refilled next time,
				// and _currentBatch must stay fixed while it is enumerated.
				this._currentBatch = new List<HexLand>(this._nextBatch);
				this._nextBatch.Clear();
				if(this._currentBatch.Count == 0){
					this._afterLocate();
					return;
				}
				// Recursion depth grows by one per ring, so a large or unbounded MaxIterations on
				// a big map means a deep call stack.
				this._checkCurrentBatch();
			}else{
				Debug.Log("[HexLand.Locator] Max Iterations reached: " + this._numIterations);
				this._afterLocate();
			}
		}

		void _afterLocate(){
		}

    	bool _isValid(HexLand pHexLand){
			// A Locator without a callback treats every hex as invalid and simply floods the
			// reachable area.
			return this.IsValid != null && this.IsValid.Invoke(pHexLand, this);
		}

    	/// <summary>
    	/// The id is the parent index times 1000 plus the index. For example, parent 3 and index 12
    	/// give 3012.
    	/// </summary>
    	float _getId(HexLand pHexLand){
			return pHexLand.m_ParentIndex * 1000f + pHexLand.m_Index;
		}
	}

	/// <summary>
	/// Terrain category. Blocked hexes fail CanTravel, and Sea is what IsWaterRaw tests.
	/// </summary>
	public enum Type
	{
		Land,
		Sea,
		Blocked
	}

	/// <summary>
	/// Filter for GetRange. Same is resolved to Land or Water by the hex that starts the walk, and
	/// Reveal is the only mode that also includes hexes that cannot be travelled.
	/// </summary>
	public enum SelectType
	{
		Land,
		Water,
		Same,
		All,
		Reveal
	}

	/// <summary>
	/// Eight slots indexing m_SpatialNeighbors. Top and bottom are filled by ResolveTopAndBottom;
	/// the other six are filled by AssignSpatialNeighbor.
	/// </summary>
	public enum Neighbor
	{
		top,
		topRight,
		right,
		bottomRight,
		bottom,
		bottomLeft,
		left,
		topLeft
	}

	/// <summary>
	/// Chooses the material SetInRange puts on m_InRangeMesh. None, or any value without a branch,
	/// hides the mesh.
	/// </summary>
	public enum InRangeType
	{
		None,
		Normal,
		Bonus,
		Teleport,
		Effect,
		Pickup
	}

	/// <summary>
	/// How IsPathConnected judges each step. OnLand and OnBoat apply terrain and boat rules, and
	/// the other two apply only the air dock rule.
	/// </summary>
	public enum PathFindingStartState
	{
		OnLand,
		OnBoat,
		InAirShip,
		OnTower
	}

	/// <summary>
	/// Ground point of interest. GetPOI prefers it over m_AirPOI, but SetPOIColor prefers the air
	/// one's type.
	/// </summary>
	public MiniHexInfo m_POI;
	public MiniHexInfo m_AirPOI;
	public HexInfo m_HexInfo;
	public GameObject m_Grass;
	/// <summary>
	/// Borrowed from Movement.Instance.m_NumberHexBuffer. SetIdle hides it, hands it back to that
	/// buffer and clears this reference.
	/// </summary>
	[NonSerialized]
	public HexLandRenderer m_NumberMesh;
	public HexLandRenderer m_InRangeMesh;
	public HexLandRenderer m_ActiveMesh;
	public HexLandRenderer m_POIColor;
	public int m_ParentIndex;
	public int m_Index;
	[NonSerialized]
	public MeshRenderer m_MeshRenderer;
	[NonSerialized]
	public uiMarkerHolder m_MarkerHolder;
	public Type m_Type;
	[NonSerialized]
	public int m_inUse;
	/// <summary>
	/// Adjacent hexes. Loops here use m_NeighborCount as the bound, except GetNearestWaterBodySize
	/// and the Locator, which use the array length.
	/// </summary>
	[NonSerialized]
	public HexLand[] m_Neighbors;
	[NonSerialized]
	public int m_NeighborCount;
	public InRangeType m_InRangeType;
	[NonSerialized]
	public bool m_IsShore;
	[NonSerialized]
	public InRangeDrawer m_InRangeDrawer;
	public bool m_IsRevealed;
	public bool m_IsDiscovered;
	public bool m_KrakenImmune;
	/// <summary>
	/// Presized to the maximum player count. OnPlayerEnter adds only if not already present, and
	/// ArrangePlayer rebuilds it in its original order.
	/// </summary>
	public List<CharacterOverworld> m_PlayersInHex = new List<CharacterOverworld>(GameFlowMC.gMaxPlayers);
	/// <summary>
	/// Indexed by the Neighbor enum. Empty slots stay null, and TryGetSpatialNeighbor falls back to
	/// this hex for them.
	/// </summary>
	[NonSerialized]
	public HexLand[] m_SpatialNeighbors = new HexLand[8];
	public List<MiniCloud> m_Clouds = new List<MiniCloud>();

	[NonSerialized]
	public uiPortraitHolder m_PortraitHolder;
	/// <summary>
	/// Defaults to the COUNT sentinel; only the error log in SetPOIColor reads it here.
	/// </summary>
	[NonSerialized]
	public MiniHexInfo.MiniHexType m_LastPOIType = MiniHexInfo.MiniHexType.COUNT;
	[NonSerialized]
	public bool m_IsDecaying;

	/// <summary>
	/// Shared, reused buffer for CheckReveal, so CheckReveal cannot be called again while its loop
	/// is still using the list.
	/// </summary>
	static List<HexLand> gRevealList;


	/// <summary>
	/// Sea hexes count as travelable, and a point of interest can veto travel through its own
	/// CanTravel.
	/// </summary>
	public bool CanTravel(){
		return (m_Type == Type.Land || m_Type == Type.Sea) && (m_POI == null || m_POI.CanTravel());
	}

	public bool CanTravelLandOnly(){
		return m_Type == Type.Land && (m_POI == null || m_POI.CanTravel());
	}

	public bool ContainsPlayers(){
		return m_PlayersInHex.Count > 0;
	}

	public HexLandID GetHexLandID()
	{
		return new HexLandID(m_ParentIndex, m_Index);
	}

	public void SetPOIColor()
	{
		// A deactivated point of interest hides the overlay and stops before any material is
		// chosen.
		MiniHexInfo pOI = GetPOI();
        if (pOI)
        {
            if (GetPOI().m_Deactivated)
            {
                m_POIColor.Hide();
                return;
            }

			MiniHexInfo.MiniHexType poitype;

			// When both exist, the air point of interest's type picks the colour, even though the
			// deactivation check above used the ground one.
			if(m_AirPOI){
				poitype = m_AirPOI.m_MiniHexType;
			}else{
				poitype = m_POI.m_MiniHexType;
			}

			m_POIColor.Initialize(FTKHex.Instance.m_HexOverlayHL, FTKHex.gPOIMaterial[(int)poitype], Color.black);
            m_POIColor.Show( false);
        }
        else
        {
            // Reached when neither point of interest exists; only a log entry is written and the
            // overlay is left as it was.
            Debug.LogFormat("[HexLand.SetPOIColor] ERROR trying to set poi color when there is no poi. last poi type = {0}", m_LastPOIType.ToString());
        }
	}

	public void Initialize(HexInfo _hexInfo)
	{		
		// Resets both overlays to their default materials before registering with FTKHex, so a
		// reused hex does not keep an old highlight.
		m_ActiveMesh.Initialize(FTKHex.Instance.m_HexOverlayHL, FTKHex.gActiveMaterial, FTKHex.Instance.m_ActiveColors[0]);
		m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeMaterial, FTKHex.Instance.m_RadiusColor);
		m_POIColor.gameObject.SetActive(false);

        m_HexInfo = _hexInfo;
        
		FTKHex.Instance.RegisterHexLand(this);
		m_Grass.SetActive(false);

		if(m_HexInfo.m_Realm == GridEditor.FTK_realm.ID.GuardianForest)
			m_Grass.SetActive(true);

		m_InRangeType = InRangeType.None;
		// SetIdle reads m_NumberMesh and GetPOI, so it runs after the fields are reset above.
		SetIdle();

		// Assumes an InRangeDrawer on the same GameObject, and links it back to this hex.
		m_InRangeDrawer = GetComponent<InRangeDrawer>();
		m_InRangeDrawer.m_HexLand = this;
	}

	public GridEditor.FTK_realm.ID GetRealm() {
		return m_HexInfo.m_Realm;
	}

	/// <summary>
	/// True only for open water (not shore water) in the ocean realm when the game definition has a
	/// kraken. Any exception, such as GameLogic not being ready, gives false.
	/// </summary>
	public bool IsKrakenWater()
	{
		try
		{		
			if(!GameLogic.Instance.GetGameDef().m_HasKraken)
				return false;
			
			if(m_KrakenImmune)
				return false;

			if(IsWater() && !IsShoreWater())
			{
				GridEditor.FTK_realm.ID OceanRealmId = GameLogic.Instance.GetGameDef().GetOceanRealmID();
				if(GetRealm () == OceanRealmId)
					return true;
				
				return false;
			}
			else
				return false;
		}
		catch
		{
			return false;
		}
	}
	/// <summary>
	/// A static point of interest makes even a sea hex count as land. IsWater mirrors this, so each
	/// hex is exactly one of IsLand or IsWater unless it is Blocked without a static POI.
	/// </summary>
	public bool IsLand() {
		return m_Type == HexLand.Type.Land || (HasPOI() && m_POI.IsStaticPOI());
	}


	public bool IsWater() {
		return IsWaterRaw() && (!HasPOI() || !m_POI.IsStaticPOI());
	}


	/// <summary>
	/// Terrain only, ignoring points of interest. Used where a sea hex holding a static POI must
	/// still be treated as sea.
	/// </summary>
	public bool IsWaterRaw() {
		return m_Type == HexLand.Type.Sea;
	}
	

	public bool IsSmallIsland() {
		return m_HexInfo.m_IsSmallIsland;
	}


	/// <summary>
	/// A Land hex whose realm is flagged as water in the realm database, meaning land set inside a
	/// sea realm.
	/// </summary>
	public bool IsIsland() {
		return m_Type == HexLand.Type.Land && IsWaterOrOceanRealm();
	}


	public bool IsWaterOrOceanRealm() {
		return GridEditor.FTK_realmDB.Get(m_HexInfo.m_Realm).m_IsWater;
	}


	/// <summary>
	/// Stops at the first water neighbor without a ground POI; an air POI alone does not block.
	/// </summary>
	public bool HasVacantWaterNeighbor() {
		foreach (HexLand hl in m_Neighbors)
			if (hl.IsWater() && !hl.HasPOI())
				return true;

		return false;
	}


	/// <summary>
	/// Uses IsWater, so land with a static POI in the sea counts as shore land when it touches
	/// water.
	/// </summary>
	public bool IsShoreLand() {
		if (IsWater())
			return false;

		for (int i = 0; i < m_NeighborCount; i++)
			if (m_Neighbors[i].IsWater())
				return true;

		return false;
	}


	public bool IsShoreWater() {
		if (!IsWater())
			return false;

		for (int i = 0; i < m_NeighborCount; i++)
			if (!m_Neighbors[i].IsWater())
				return true;

		return false;
	}


	public bool IsNeighborTo(HexLand _thl) {
		for (int i = 0; i < m_NeighborCount; i++)
			if (m_Neighbors[i] == _thl)
				return true;

		return false;
	}


	/// <summary>
	/// A dungeon's own mimic chance overrides the realm's. Any other point of interest, including
	/// an air one, falls back to the realm and stage properties.
	/// </summary>
	public float GetMimicChance() {
		if (GetPOI() != null && GetPOI() is MiniHexDungeon) {
			MiniHexDungeon dungeon = GetPOI() as MiniHexDungeon;
			return dungeon.GetDungeonDefinition().m_MimicChance;
		}
		return GetRealmProperties().m_MimicChance;
	}


	public RealmProperties GetRealmProperties() {
		return GameLogic.Instance.GetGameDef().GetRealmProperties(m_HexInfo.m_Realm, m_HexInfo.m_StageIndex);
	}


	public GridEditor.OverworldRealmProperties GetOverworldRealmProperties() {
		return GameLogic.Instance.GetGameDef().GetOverworldRealmProperties(m_HexInfo.m_Realm, m_HexInfo.m_StageIndex);
	}


	/// <summary>
	/// Each highlight type re-initialises the mesh with its material before showing it; the colour
	/// argument is the same radius colour for all.
	/// </summary>
	public void SetInRange(InRangeType _t) {
		m_InRangeType = _t;

		if (_t == InRangeType.Normal) {
			m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeMaterial, FTKHex.Instance.m_RadiusColor);
			m_InRangeMesh.Show(false);
		}
		else if (_t == InRangeType.Bonus) {
			m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeBonusMaterial, FTKHex.Instance.m_RadiusColor);
			m_InRangeMesh.Show(false);
		}
		else if (_t == InRangeType.Teleport) {
			m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeTeleportMaterial, FTKHex.Instance.m_RadiusColor);
			m_InRangeMesh.Show(false);
		}
		else if (_t == InRangeType.Effect) {
			m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeEffectMaterial, FTKHex.Instance.m_RadiusColor);
			m_InRangeMesh.Show(false);
		}
		else if (_t == InRangeType.Pickup) {
			m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangePickupMaterial, FTKHex.Instance.m_RadiusColor);
			m_InRangeMesh.Show(false);
		}
		else
			m_InRangeMesh.Hide();
	}


	/// <summary>
	/// Clears the active highlight and any borrowed number mesh, and tells the point of interest to
	/// drop its path-selection visual.
	/// </summary>
	public void SetIdle() {
		m_ActiveMesh.Hide();

		if (m_NumberMesh) {
			m_NumberMesh.Hide();
			Movement.Instance.m_NumberHexBuffer.Retire(m_NumberMesh);
			m_NumberMesh = null;
		}

		MiniHexInfo poi = GetPOI();
		if(poi != null){
			poi.SetSelectPathVisual(false);
		}
	}

	public bool IsBoat()
	{
		if(m_POI != null && m_POI is MiniHexBoat){
			return true;
		}

		return false;
	}

	public void HighLight() {
		m_ActiveMesh.Show(false);
	}
	
	public void Flash() {
		m_ActiveMesh.Show(true);
	}

	/// <summary>
	/// Keeps each character once in m_PlayersInHex, moves its effects dummy here and sets this as
	/// its hex. A null m_LastHexLand is seeded with this hex so later code always has a previous
	/// hex.
	/// </summary>
	public void OnPlayerEnter(CharacterOverworld _cow, bool _enterGround) {
		if(!m_PlayersInHex.Contains(_cow))
			m_PlayersInHex.Add (_cow);

		_cow.m_OverworldDummyFX.transform.position = transform.position;

		_cow.SetHexLand(this);
		if(_cow.m_LastHexLand == null){
			_cow.m_LastHexLand = this;
		}

		if(_cow.m_CharacterStats.m_IsMyTurn)
		{
			// Only the active player reveals clouds (without finding hidden POIs), and the
			// realm-specific radius then marks hexes discovered. The two radii can differ.
			CheckReveal(GameLogic.Instance.m_PlayerRevealRadius, false);

			List<HexLand> toBeRevealedHexList = new List<HexLand>();
			GetRange(_cow.m_CharacterStats.FindRadiusInRealm(m_HexInfo.m_Realm, m_HexInfo.m_StageIndex), SelectType.All, toBeRevealedHexList);
	
			for(int i = 0; i < toBeRevealedHexList.Count; i++)
			{
				toBeRevealedHexList[i].m_IsDiscovered = true;			
			}
		}

		_cow.m_JustEnterHex = true;
		_cow.m_HadEncounterThisHex = false;
		_cow.m_EndWalk = false;
		_cow.m_Avatar.SetRealm(GetRealm());

		if(_cow.m_CharacterStats.m_IsMyTurn){
			uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(_cow);
		}

		// A ground entry triggers only the ground point of interest and an air entry only the air
		// one; either may be absent.
		if(_enterGround && m_POI){
			m_POI.OnPlayerEnter (_cow);
		}
		else if(!_enterGround && m_AirPOI){
			m_AirPOI.OnPlayerEnter (_cow);
		}
		
		// Reads the hex through the character, which SetHexLand above made this hex. The
		// action-point label is hidden while a point of interest shrinks the player.
		var curPoi = _cow.m_HexLand.GetPOI();
		if(curPoi == null || !curPoi.IsScaleDownPlayer()){
			uiActionPointLabel.Instance.Show(_cow);
		}
	}


	/// <summary>
	/// Records this as the last hex before clearing the character's hex. The air point of interest
	/// is told only if it is carrying this character; otherwise the ground one, if any, is told.
	/// </summary>
	public void OnPlayerExit(CharacterOverworld _cow) {
		m_PlayersInHex.Remove(_cow);

		_cow.m_LastHexLand = this;
		_cow.SetHexLand(null);

		if(m_AirPOI != null && m_AirPOI.m_CarryingPlayers.Contains(_cow))
			m_AirPOI.OnPlayerExit(_cow);
		else if(m_POI != null)
			m_POI.OnPlayerExit(_cow);
		if (m_PortraitHolder)
			m_PortraitHolder.UpdateDisplay();
	}

	public void OnPlayerStartLeaving(CharacterOverworld _cow) {
		if(m_POI != null)
			m_POI.OnPlayerStartLeaving(_cow);
	}

	/// <summary>
	/// Returns -1 if this hex fails IsValidClearHex or its type is not wanted. Otherwise it returns
	/// how many full rings stayed clear. Ring hexes of unwanted types are ignored but still used to
	/// reach the next ring. For example, with pMaxRadius 3, a clear ring 1 and an occupied Land hex
	/// in ring 2, radius rises to 1 and the ring-2 check returns 1.
	/// </summary>
	public int GetMyClearRadius(int pMaxRadius, List<Type> pDesiredTypes, Func<HexLand,bool> pAdditionalStartHexConditions = null, Func<HexLand,bool> pAdditionalRadiusHexConditions = null){
		int radius = -1;
		var validStart = IsValidClearHex(pAdditionalStartHexConditions);
		if(!(validStart && pDesiredTypes.Contains(this.m_Type))) return radius;

		radius = 0;
		var visited = new List<HexLand>();
		var current = new List<HexLand>();
		var next = new List<HexLand>();

		visited.Add(this);
		current.AddRange(this.m_Neighbors);

		while(radius < pMaxRadius){
			foreach(var x in current){
				// The start hex is checked with the start conditions and ring hexes with the
				// radius conditions, so a caller can be strict about the centre and loose about
				// the surroundings.
				if(pDesiredTypes.Contains(x.m_Type) && !x.IsValidClearHex(pAdditionalRadiusHexConditions)) return radius;

				if(radius < pMaxRadius){
					foreach(var xn in x.m_Neighbors){
						if(!visited.Contains(xn) && !current.Contains(xn) && !next.Contains(xn))
							next.Add(xn);
					}
				}
			}
			// The ring just scanned is counted before testing for more, so an isolated start with
			// an empty ring 1 still returns 1.
			radius ++;

			if(next.Count == 0){
				// We didn't find any more hexes to check before reaching max radius.
				break;
			}

			visited.AddRange(current);
			current.Clear();
			current.AddRange(next);
			next.Clear();
		}

		return radius;
	}

	/// <summary>
	/// The custom condition runs first; if it throws, the error is logged and the hex is treated as
	/// not clear instead of the exception passing to the caller.
	/// </summary>
	public bool IsValidClearHex(Func<HexLand,bool> pAdditionalConditions = null){
		if(pAdditionalConditions != null){
			try{
				var result = pAdditionalConditions(this);
				if(!result){
					return false;
				}
			}catch(Exception pEx){
				Debug.LogError("[HexLand.IsClearHex] ERROR Attempted to call custom condition, but failed: " + pEx.Message);
				return false;
			}
		}
		if(m_Type == Type.Blocked) return false;
		if(GetPOI() != null) return false;
		if(ContainsPlayers()) return false;
		return true;
	}

	/// <summary>
	/// Interior hexes have six neighbors, so any hex with fewer is on the map boundary.
	/// </summary>
	public bool IsOnMapEdge()
	{
		return m_NeighborCount < 6;
	}

	/// <summary>
	/// Only sea placement is restricted. It needs open water away from the edge, in a body of at
	/// least 3 hexes; other types always pass.
	/// </summary>
	public bool IsSafeForPOIPlacement(Type _forType) {
		if(_forType == Type.Sea) {
			return !(IsShoreWater() || m_HexInfo.GetWaterBodySize() < 3 || IsOnMapEdge());
		}
		
		return true;
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so each qualifying neighbor is
	/// equally likely. Null means no neighbors, or none empty and travelable when _emptyOnly is
	/// set.
	/// </summary>
	public HexLand GetRandomNeighbor(bool _emptyOnly) {
		if (m_NeighborCount == 0)
			return null;

		if (_emptyOnly) {
			HexLand[] list = new HexLand[m_NeighborCount];
			int lcount = 0;

			for (int i = 0; i < m_NeighborCount; i++)
				if (!m_Neighbors[i].HasPOI()
				    && m_Neighbors[i].CanTravel()
				    && m_Neighbors[i].m_PlayersInHex.Count == 0)
					list[lcount++] = m_Neighbors[i];

			if (lcount == 0)
				return null;

			return list[UnityEngine.Random.Range(0, lcount)];
		}

		return m_Neighbors[UnityEngine.Random.Range(0, m_NeighborCount)];
	}


	/// <summary>
	/// Not a nearest search: a water-realm hex reports its own body, and otherwise the first
	/// water-realm neighbor in array order decides. Returns 0 when none is found.
	/// </summary>
	public int GetNearestWaterBodySize() {
		if (IsWaterOrOceanRealm())
			return m_HexInfo.GetWaterBodySize();
		
		for (int i = 0; i < m_Neighbors.Length; i++) {
			if (m_Neighbors[i].IsWaterOrOceanRealm())
				return m_Neighbors[i].m_HexInfo.GetWaterBodySize();
		}

		return 0;
	}
	

	/// <summary>
	/// Counts only ground points of interest, for both this hex and its neighbors.
	/// </summary>
	public bool AreNeighborsEmpty() {
		if (m_POI)
			return false;
		
		for (int i = 0; i < m_NeighborCount; i++) {
			if (m_Neighbors[i].HasPOI())
				return false;
		}
		return true;
	}


	public bool AreAllNeighborsEmptyWater() {
		if (m_POI != null)
			return false;
		
		// Edge hexes are rejected outright, because fewer than six neighbors cannot be surrounded
		// by sea.
		if (m_NeighborCount != 6)
			return false;

		for (int i = 0; i < m_NeighborCount; i++) {
			if (m_Neighbors[i].m_Type != Type.Sea)
				return false;
			if (m_Neighbors[i].HasPOI())
				return false;
		}
		return true;
	}


	/// <summary>
	/// A land hex can sneak away if any neighbor is Land or holds a boat; sea hexes never can.
	/// </summary>
	public bool HasSneakHex() {
		if(IsWaterRaw()) return false;

		for (int i = 0; i < m_NeighborCount; i++) {
			if(m_Neighbors[i].m_Type == Type.Land){
				return true;
			}else{
				var npoi = m_Neighbors[i].GetPOI();
				if(npoi != null && npoi.m_MiniHexType == MiniHexInfo.MiniHexType.Boat){
					return true;
				}
			}
		}
		return false;
	}


	/// <summary>
	/// A neighbor to flee to must be travelable, without a ground POI, and not water, which rules
	/// out open sea but allows land with a static POI in the sea.
	/// </summary>
	public bool HasFleeHex() {
		for (int i = 0; i < m_NeighborCount; i++) {
			if (!m_Neighbors[i].HasPOI() && m_Neighbors[i].CanTravel() && !m_Neighbors[i].IsWater())
				return true;
		}
		return false;
	}

	/// <summary>
	/// Same filter as HasFleeHex, with a random pick among the matches; null and an error log if
	/// there are none.
	/// </summary>
	public HexLand GetRandomFleeHex() {
		List<HexLand> hl = new List<HexLand>();

		for (int i = 0; i < m_NeighborCount; i++) {
			if (!m_Neighbors[i].HasPOI() && m_Neighbors[i].CanTravel() && !m_Neighbors[i].IsWater())
				hl.Add(m_Neighbors[i]);
		}

		if (hl.Count == 0) {
			Debug.LogError("Error - no flee hexes.");
			return null;
		}

		return hl[UnityEngine.Random.Range(0,hl.Count)];
	}

	public HexLand GetNearEmpty()
	{
		// Searches up to 30 rings, starting with this hex itself, so an empty, travelable land hex
		// returns itself. Returns null if nothing is found within the limit.
		var loc = new HexLand.Locator(this, _isEmptyHex, 30);
		loc.Locate();
		return loc.GetValid();
	}

	bool _isEmptyHex(HexLand pHexLand, HexLand.Locator pLocator){
		return pHexLand.m_PlayersInHex.Count == 0 && pHexLand.GetPOI() == null && pHexLand.CanTravelLandOnly();
	}

	/// <summary>
	/// Keeps the walker on its own kind of terrain: water hexes pick water neighbors and land hexes
	/// pick non-water ones.
	/// </summary>
	public HexLand GetRandomWalkHex() {
		bool isWater = IsWater();
		HexLand[] list = new HexLand[m_NeighborCount];
		int lcount = 0;

		for (int i = 0; i < m_NeighborCount; i++)
			if (!m_Neighbors[i].HasPOI()
			    && m_Neighbors[i].CanTravel()
			    && m_Neighbors[i].IsWater() == isWater)
				list[lcount++] = m_Neighbors[i];

		if (lcount == 0)
			return null;

		return list[UnityEngine.Random.Range(0,lcount)];
	}

	public bool IsNeighborAirDock()
	{
		for (int i = 0; i < m_NeighborCount; i++)
		{
			HexLand hl = m_Neighbors[i];
			if (hl.IsAirDock())
				return true;
		}

        return false;
	}
	
	public bool IsAirDock()
	{
        MiniHexInfo pIsOnPOI = GetPOI();
		return pIsOnPOI != null && pIsOnPOI.m_AirDock;
	}

	bool IsIncludeInCombat() {
		return CanTravel();
	}

	#region GetRange
	/// <summary>
	/// Recursive flood: each hex adds itself if it passes the filter, then calls every neighbor
	/// with radius minus one. Filtered-out hexes are still walked through, and the Contains check
	/// stops duplicates. For example, radius 1 adds this hex and each neighbor that passes. Hexes
	/// are reached many times over, so cost grows fast with radius.
	/// </summary>
	public void GetRange(int _radius, SelectType _type, List<HexLand> _list) {
		bool isAdd = false;

		SelectType  passType = _type;

		if (_type == SelectType.Reveal ||
		    _type == SelectType.All ||
		    _type == SelectType.Same)
			isAdd = true;

		if (_type == SelectType.Land
		    && !IsWater())
			isAdd = true;

		if (_type == SelectType.Water
		    && IsWater())
			isAdd = true;


		if (isAdd) {
			// Reveal ignores travelability, so blocked hexes still get revealed; every other mode
			// requires CanTravel.
			if (_type == SelectType.Reveal
			    || IsIncludeInCombat()) {
				if (!_list.Contains(this))
					_list.Add(this);
			}
		}


		if (_radius == 0)
			return;

		_radius--;

		// Fixed at the centre: the whole walk then uses Water or Land depending on this hex, and
		// neighbors receive that concrete type.
		if (_type == SelectType.Same) {
			if (IsWater())
				passType = SelectType.Water;
			else
				passType = SelectType.Land;
		}


		for (int i = 0; i < m_NeighborCount; i++) {
			HexLand thl = m_Neighbors[i];
			thl.GetRange(_radius, passType, _list);
		}
	}


	/// <summary>
	/// Adds only hexes where a walk of exactly _radius steps ends, and only empty Land hexes.
	/// Nothing is deduplicated, so a hex reachable by several walks is added several times.
	/// </summary>
	public void GetRangeEmptyHex(int _radius, List<HexLand> _list) {
		if (_radius == 0) {
			if (m_Type == HexLand.Type.Land
			    && m_POI == null
			    && m_PlayersInHex.Count == 0)
				_list.Add(this);

			return;
		}

		_radius--;

		for (int i = 0; i < m_NeighborCount; i++) {
			HexLand thl = m_Neighbors[i];
			thl.GetRangeEmptyHex(_radius, _list);
		}
	}



	/// <summary>
	/// Yields the band between the two radii. Equal radii are logged and leave _list unchanged.
	/// </summary>
	public void GetDestSpeicalQuestBounty(int _minRadius, int _maxRadius, List<HexLand> _list) {
		if (_minRadius == _maxRadius) {
			Debug.LogError("GetDestSpeicalQuestBounty");
			return;
		}

		// The ring is the max-radius set minus every hex in the min-radius set. RemoveAll drops
		// all duplicate copies of each inner hex.
		List<HexLand> inner = new List<HexLand>();
		List<HexLand> outer = new List<HexLand>();

		GetRangeEmptyHex(_minRadius, inner);
		GetRangeEmptyHex(_maxRadius, outer);

		foreach (HexLand thl in inner)
			outer.RemoveAll(x => x == thl);

		// _list is cleared only after both radii were computed, so on the error path above the
		// caller's list is untouched.
		_list.Clear();
		_list.AddRange(outer);
	}

	/// <summary>
	/// True if any neighbor has the same water-realm flag as _hl. Used to tell whether a boat sits
	/// next to terrain of the source hex's kind.
	/// </summary>
	public bool IsNextToSameRealmType(HexLand _hl)
	{
		bool isWater = _hl.IsWaterOrOceanRealm();

		for (int i = 0; i < m_NeighborCount; i++)
		{
			if (m_Neighbors[i].IsWaterOrOceanRealm() == isWater)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Three cases: from the sea, the combat area is this hex plus occupied boats in water range;
	/// on a small island it is the island's hexes plus occupied neighbors; otherwise the typical
	/// filtered radius is used.
	/// </summary>
	public void GetCombatRange(CharacterOverworld _sourceCow, int _radius, bool _bonusRadius, List<HexLand> _list, List<HexLand> _blist) {
		if (IsWaterRaw())
		{
			_list.Add(this);

			List<HexLand> waterList = new List<HexLand>();
			GetRange(_radius, SelectType.Water, waterList);
			foreach (HexLand thl in waterList)
			{
				if (thl.m_POI && thl.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat && thl.m_PlayersInHex.Count > 0)
					_list.Add(thl);
			}
		}
		else if (IsIsland())
		{
			if (IsSmallIsland())
			{
				// Every island hex of the region joins, along with any occupied hex of that
				// region, whatever its distance.
				foreach (HexLand thl in m_HexInfo.m_HexLands)
				{
					if (!_list.Contains(thl))
					{
						if (thl.IsIsland() && thl.IsIncludeInCombat())
							_list.Add(thl);
						else if (thl.m_PlayersInHex.Count > 0)
							_list.Add(thl);
					}
				}
			}
			else
			{
				_getTypicalCombatRange(_sourceCow, _radius, _bonusRadius, _list, _blist);
			}

			// Occupied adjacent hexes join on any island, so a neighboring boat's players are
			// included.
			for (int i = 0; i < m_NeighborCount; i++)
			{
				if (!_list.Contains(m_Neighbors[i]) && m_Neighbors[i].m_PlayersInHex.Count > 0)
					_list.Add(m_Neighbors[i]);
			}
		}
		else
		{
			_getTypicalCombatRange(_sourceCow, _radius, _bonusRadius, _list, _blist);
		}
	}

	private void _getTypicalCombatRange(CharacterOverworld _sourceCow, int _radius, bool _bonusRadius, List<HexLand> _list, List<HexLand> _blist)
	{
		List<HexLand> allInRangeList = new List<HexLand>();

		// The main radius fills _list, and with _bonusRadius only the extra ring at _radius + 1
		// goes to _blist. Except removes the inner hexes, so no hex is in both.
		GetRange(_radius, SelectType.All, allInRangeList);
		
		_filterInRangeTypicalList(_sourceCow, allInRangeList, _list);

		if (_bonusRadius)
		{
			List<HexLand> radius2List = new List<HexLand>();
			GetRange(_radius + 1, SelectType.All, radius2List);
			var l = radius2List.Except(allInRangeList).ToList();
			_filterInRangeTypicalList(_sourceCow, l, _blist);
		}

		// If the source character came off a boat, that boat's hex is added to _list when it is
		// outside the main radius.
		bool wasOnBoat = _sourceCow.m_BoatBeforeEncounter.m_WasOnBoat;
		HexLand boatHexLand = !wasOnBoat ? null : _sourceCow.m_BoatBeforeEncounter.m_WasBoatHex.GetHexLand();
		if (boatHexLand != null && !allInRangeList.Contains(boatHexLand))
			_list.Add(boatHexLand);
	}

	private void _filterInRangeTypicalList(CharacterOverworld _sourceCow, List<HexLand> _allInRange, List<HexLand> _filter)
	{
		foreach (HexLand thl in _allInRange)
		{
			// Water hexes count only if they hold a boat. Occupied boats must also border terrain
			// like the source hex's.
			if (thl.IsWaterRaw())
			{
				if (thl.GetPOI() && thl.GetPOI().m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
				{
					//Skip occupied boats that are not adjacent to the shore so that we don't get stuff like spectral fleet enemies in the middle of the sea
					if (thl.m_PlayersInHex.Count > 0 && !thl.IsNextToSameRealmType(this))
						continue;
				}
				else
					continue;
			}

			// do not allow giant encounter to affect area where you cannot walk
			if (!thl.CanTravel())
				continue;

			// Only for people that are in normal encounters. Bounty small island is not counted.
			if (thl.IsSmallIsland())
				continue;

			_filter.Add(thl);
		}
	}
	#endregion


	/// <summary>
	/// Any non-sea hex, Blocked included, returns true at once. A sea hex looks for a travelable
	/// non-water hex within _radius.
	/// </summary>
	public bool IsLandWithInRadius(int _radius) {
		// we are land.. gee wiz!
		if (m_Type != Type.Sea)
			return true;

		List<HexLand> hl = new List<HexLand>();
		GetRange(_radius, SelectType.Land, hl);
		return hl.Count > 0;
	}


	public bool HasPOI() {
		return m_POI != null;
	}


	/// <summary>
	/// The overlay follows the remaining air point of interest, if any. Players left on the hex are
	/// repositioned because the ground object that may have shaped their layout is gone.
	/// </summary>
	public void RemovePOI() {
		m_POI = null;
		if (m_AirPOI == null)
			m_POIColor.Hide();
		else
			SetPOIColor();

		if (m_PlayersInHex.Count > 0)
			ArrangePlayer();
	}


	public void RemoveAirPOI() {
		m_AirPOI = null;
		if (m_POI == null)
			m_POIColor.Hide();
		else
			SetPOIColor();
	}

	public string GetLocationDisplayValue(CharacterOverworld _cow)
	{
		if (GetPOI() is MiniHexDungeon && _cow.IsInDungeon())
		{
			return GetPOI().GetPOIDisplayValue();
		}

		return GetRealmDisplayValue();
	}

	public string GetRealmDisplayValue()
	{
		// The key is built as STR_ plus the hex info's realm type value plus Display.
		return FTKHub.Localized<Google2u.TextLore>("STR_" + m_HexInfo.m_RealmTypeValue + "Display");
	}


	public Vector3 GetPosition() {
		return transform.position;
	}



	public GameObject GetGameObject() {
		return gameObject;
	}


	public int GetDeadPlayerCount(CharacterOverworld _currentPlayer = null) {
		// Hexes with an enemy or enemy camp report no dead players at all; otherwise, characters
		// waiting to respawn are counted, except _currentPlayer.
		if (m_POI)
		{
			if (m_POI is MiniHexEnemy || m_POI is MiniHexEnemyCamp)
				return 0;
		}

		int c = 0;

		foreach (CharacterOverworld cow in m_PlayersInHex)
			if (cow.m_WaitForRespawn && cow != _currentPlayer)
				c++;

		return c;
	}


	public void CheckReveal(int _rad, bool _findPoi) {
		if (gRevealList == null)
			gRevealList = new List<HexLand>();

		gRevealList.Clear();
		// Every hex in range is revealed; a hidden POI without a find lock is found only when
		// _findPoi is true.
		GetRange(_rad, SelectType.Reveal, gRevealList);
		foreach (HexLand hl in gRevealList) {
			hl.Reveal();

			if (hl.HasPOI()) {
				if (hl.m_POI.m_Hidden && !hl.m_POI.m_FindLock)
					if (_findPoi)
						hl.m_POI.FindPoi(true, false);
			}
		}
	}


	public void Reveal() {
		m_IsRevealed = true;

		foreach (MiniCloud mc in m_Clouds) {
			mc.ScaleCloudDown();
		}
	}

	public void RevealNeighbor() {
		Reveal();

		for (int i = 0; i < m_NeighborCount; i++)
			m_Neighbors[i].Reveal();
	}


	/// <summary>
	/// Builds a fresh list rather than using gRevealList, so it can run while a reveal is in
	/// progress.
	/// </summary>
	public void CheckUnreveal(int _rad) {
		List<HexLand> hl = new List<HexLand>();
		GetRange(_rad, SelectType.Reveal, hl);

		foreach (HexLand h in hl)
			if (h.m_IsRevealed)
				h.Unreveal();
	}


	public void Unreveal() {
		m_IsRevealed = false;

		foreach (MiniCloud mc in m_Clouds) {
			mc.ScaleCloudUp();
		}
	}


	// Pathfind
	public static float Distance(HexLand _from, HexLand _to) {
		// Straight-line distance in hex units. Entering a hazard POI (enemy, camp, curse, poison,
		// chaos, fire) costs 25% more, so A* prefers going around. For example, a raw 2.0 becomes
		// 2.5. Only the destination is penalised, so the value is not symmetric.
		float dist = (_from.transform.position - _to.transform.position).magnitude / GameLogic.HEX_UNIT;

		if (_to.m_POI)
		{
			if (_to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy
			    || _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp
			    || _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Curse
			    || _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Poison
			    || _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Chaos
			    || _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Fire)
			{
				dist *= 1.25f;
			}
		}

		return dist;

	}


	/// <summary>
	/// Linear scan of the open set. On ties the earlier entry wins, and _list must not be empty.
	/// </summary>
	static HexLand GetLowestFScore(List<HexLand> _list, Dictionary<HexLand, float> _FScore) {
		HexLand closest = _list[0];

		foreach (HexLand hl in _list) {
			if (_FScore[hl] < _FScore[closest])
				closest = hl;
		}

		return closest;
	}



	/// <summary>
	/// Follows predecessor links from _cur until reaching a hex with no recorded predecessor (the
	/// start), then reverses so the path runs start to _cur.
	/// </summary>
	static List<HexLand> ReconstructPath(Dictionary<HexLand, HexLand> _cameFrom, HexLand _cur) {
		List<HexLand> h = new List<HexLand>();
		h.Add(_cur);
		HexLand[] keys = new HexLand[_cameFrom.Keys.Count];
		_cameFrom.Keys.CopyTo(keys, 0);
		List<HexLand> keyslist = FTKUtil.ArrayToList(keys);
		while (keyslist.Contains(_cur)) {
			_cur = _cameFrom[_cur];
			h.Add(_cur);
		}

		h.Reverse();
		return h;
	}


	// no path found, build the one the goes closer to the endpoint
	static List<HexLand> ReconstructPath2( Dictionary<HexLand, HexLand> _cameFrom, HexLand _start, HexLand _goal ) {
		// Picks the explored hex nearest the goal by Distance. Only hexes that were reached as
		// neighbors are keys, so the start is never chosen, and an empty map gives an empty path.
		List<HexLand> h = new List<HexLand>();

		HexLand closest = null;
		float closestDist = float.PositiveInfinity;
		foreach ( HexLand hl in _cameFrom.Keys ) {
			float dist = Distance( hl, _goal );
			if ( dist < closestDist ) {
				closestDist = dist;
				closest = hl;
			}
		}

		if ( closest != null )
			h = ReconstructPath( _cameFrom, closest );

		return h;
	}



	// let's check if the path is connected at all
	// for example, if start is on land and goal is on water.. then they are connected
	// we want to prevent weird connections, like trying to find a path to sea from a forest inside a land
	static bool IsPathConnected(HexLand _from, HexLand _to, PathFindingStartState _startState)
	{
		//Player is on p boat, they can travel between land hexes, sea hexes, and will take care of other things, like boat towers, when they attempt to walk there

		if (_startState == PathFindingStartState.OnBoat || _startState == PathFindingStartState.OnLand)
		{
			// For walkers and boat riders, both hexes must be travelable. Leaving water for land
			// needs a boat on the source hex or the OnBoat state, and going from land onto water
			// needs a boat on the target.
			if (!_to.CanTravel() || !_from.CanTravel())
				return false;

			bool foundBoat = false;
			bool foundDestBoat = false;

			if (_from.m_POI && _from.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
				foundBoat = true;

			if (_to.m_POI && _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
				foundDestBoat = true;

			if (_from.IsWater() && !_to.IsWater())
			{
				//found boat or walking on water
				if (!foundBoat && _startState != PathFindingStartState.OnBoat)
					return false;

				if (foundDestBoat)
					return true;
			}

			if (!_from.IsWater() && _to.IsWater())
			{
				if (!foundDestBoat)
					return false;
			}

			return true;
		}

		// Airship and tower states ignore terrain and CanTravel. Their only limit is that from an
		// air dock they can move only to another air dock or an airship.
		bool foundAirDock = false;

		if (_from.m_AirPOI && _from.m_AirPOI.m_AirDock)
			foundAirDock = true;

		bool foundDestAirShip = false;
		bool foundDestAirDock = false;
		
		if (_to.m_AirPOI && _to.m_AirPOI.m_MiniHexType == MiniHexInfo.MiniHexType.AirShip)
			foundDestAirShip = true;

		if (_to.m_AirPOI && _to.m_AirPOI.m_AirDock)
			foundDestAirDock = true;
		
		//Airdocks are a special type of POI that act as both an airdock and a port
		if(foundAirDock)
		{
			if(foundDestAirDock || foundDestAirShip)
				return true;

			return false;
		}

		return true;
	}


	/// <summary>
	/// Returns true with the exact path when the goal is taken from the open set. Otherwise _path
	/// is set to the route toward the explored hex nearest the goal and false is returned.
	/// </summary>
	public static bool FindPath( HexLand _start, HexLand _goal, PathFindingStartState _startState, ref List<HexLand> _path ) {
		// https://en.wikipedia.org/wiki/A*_search_algorithm

		List<HexLand> closedSet = new List<HexLand>();
		List<HexLand> openSet = new List<HexLand>();
		Dictionary<HexLand, HexLand> cameFrom = new Dictionary<HexLand, HexLand>();
		Dictionary<HexLand, float> gScore = new Dictionary<HexLand, float>();
		Dictionary<HexLand, float> fScore = new Dictionary<HexLand, float>();

		gScore[ _start ] = 0;
		fScore[ _start ] = Distance( _start, _goal );
		openSet.Add( _start );

		while ( openSet.Count != 0 ) {
			// Stops the search once more than 25 hexes are waiting, keeping the cost bounded; long
			// or winding routes therefore end with a partial path and false.
			if ( openSet.Count > 25 )
				break;

			HexLand current = GetLowestFScore( openSet, fScore );
			if ( current == _goal ) {
				_path = ReconstructPath( cameFrom, current );
				return true;
			}

			openSet.Remove( current );
			closedSet.Add( current );
			for ( int i = 0; i < current.m_NeighborCount; i++ ) {
				HexLand neighbor = current.m_Neighbors[ i ];

				//Let's check connectivity of neighbor and current
				if(!IsPathConnected(current, neighbor, _startState))
					continue;

				if ( closedSet.Contains( neighbor ) )
					continue;

				// Cost so far through current. A neighbor already open is updated only if this
				// route is strictly cheaper.
				float gScoreCur = gScore[ current ] + Distance( current, neighbor );

				if ( !openSet.Contains( neighbor ) )
					openSet.Add( neighbor );
				else if ( gScoreCur >= gScore[ neighbor ] )
					continue;

				cameFrom[ neighbor ] = current;
				gScore[ neighbor ] = gScoreCur;
				// The f score adds the straight-line estimate to the goal, which also carries the
				// POI penalty of the goal hex.
				fScore[ neighbor ] = gScoreCur + Distance( neighbor, _goal );
			}
		}

		_path = ReconstructPath2( cameFrom, _start, _goal );

		// no real path found!
		return false;
	}


	/// <summary>
	/// Revealed when the share of raised clouds is below the game threshold. For example, 2 of 8
	/// raised gives 0.25. With no clouds the ratio is NaN, the comparison is false, and the hex
	/// ends up unrevealed.
	/// </summary>
	public void CheckCloud() {
		int uc = 0;

		foreach (MiniCloud mc in m_Clouds) {
			if (mc.m_IsUp)
				uc++;
		}

		float rat = (float)uc / m_Clouds.Count;

		m_IsRevealed = rat < GameLogic.Instance.m_CloudRevealRatio;
	}


	/// <summary>
	/// Slots are chosen from the offset to the other hex: nearly equal z (within 0.002) is the same
	/// row, negative z goes to the top slots and positive z to the bottom ones. A positive x offset
	/// always goes to the left-hand slot of that row.
	/// </summary>
	public void AssignSpatialNeighbor(HexLand _hl) {
		Vector3 diff = _hl.transform.position - transform.position;

		if (Mathf.Abs(diff.z) < 0.002f) {
			if (diff.x > 0.0f)
				m_SpatialNeighbors[(int)Neighbor.left] = _hl;
			else
				m_SpatialNeighbors[(int)Neighbor.right] = _hl;
		}
		else if (diff.z < 0.0f) {
			if (diff.x > 0.0f)
				m_SpatialNeighbors[(int)Neighbor.topLeft] = _hl;
			else
				m_SpatialNeighbors[(int)Neighbor.topRight] = _hl;
		}
		else {
			if (diff.x > 0.0f)
				m_SpatialNeighbors[(int)Neighbor.bottomLeft] = _hl;
			else
				m_SpatialNeighbors[(int)Neighbor.bottomRight] = _hl;
		}
	}


	/// <summary>
	/// Top is derived as the top-left neighbor's top-right, or the top-right neighbor's top-left,
	/// and bottom likewise. It must run after AssignSpatialNeighbor has been called for all
	/// adjacent hexes.
	/// </summary>
	public void ResolveTopAndBottom() {
		if (m_SpatialNeighbors[(int)Neighbor.topLeft] != null) {
			HexLand h = m_SpatialNeighbors[(int)Neighbor.topLeft];

			if (h.m_SpatialNeighbors[(int)Neighbor.topRight] != null)
				m_SpatialNeighbors[(int)Neighbor.top] = h.m_SpatialNeighbors[(int)Neighbor.topRight];
		}
		else if (m_SpatialNeighbors[(int)Neighbor.topRight] != null) {
			HexLand h = m_SpatialNeighbors[(int)Neighbor.topRight];

			if (h.m_SpatialNeighbors[(int)Neighbor.topLeft] != null)
				m_SpatialNeighbors[(int)Neighbor.top] = h.m_SpatialNeighbors[(int)Neighbor.topLeft];
		}

		if (m_SpatialNeighbors[(int)Neighbor.bottomLeft] != null) {
			HexLand h = m_SpatialNeighbors[(int)Neighbor.bottomLeft];

			if (h.m_SpatialNeighbors[(int)Neighbor.bottomRight] != null)
				m_SpatialNeighbors[(int)Neighbor.bottom] = h.m_SpatialNeighbors[(int)Neighbor.bottomRight];
		}
		else if (m_SpatialNeighbors[(int)Neighbor.bottomRight] != null) {
			HexLand h = m_SpatialNeighbors[(int)Neighbor.bottomRight];

			if (h.m_SpatialNeighbors[(int)Neighbor.bottomLeft] != null)
				m_SpatialNeighbors[(int)Neighbor.bottom] = h.m_SpatialNeighbors[(int)Neighbor.bottomLeft];
		}
	}


	/// <summary>
	/// Fraction of clouds raised, from 0 to 1; NaN when the hex has no clouds.
	/// </summary>
	public float GetCloudCoverlRatio() {
		float rat = 0.0f;

		foreach (MiniCloud mc in m_Clouds) {
			if (mc.m_IsUp)
				rat += 1.0f;
		}

		rat /= m_Clouds.Count;
		return rat;
	}


	/// <summary>
	/// Falls back to this hex instead of null, so callers moving off the grid stay in place.
	/// </summary>
	public HexLand TryGetSpatialNeighbor(Neighbor _n) {
		if (m_SpatialNeighbors[(int)_n] != null)
			return m_SpatialNeighbors[(int)_n];

		return this;
	}

	public bool RealmHasPort()
	{
		GridEditor.FTK_realm pRealm = GridEditor.FTK_realmDB.Get(m_HexInfo.m_Realm);
		return pRealm.m_HasPorts;
	}
	
	#region Party Placement
	/// <summary>
	/// Returns where the next arriving player should stand, and may move players already here: the
	/// hex centre when empty, opposite the sole occupant for one, and a three-way spread otherwise.
	/// </summary>
	public Vector3 PartyPlacementAdd1() {
		if (m_PlayersInHex.Count == 0) {
			return transform.position;
		}
		else if (m_PlayersInHex.Count == 1) {
			return PartyPlacement1Add1();
		}
		
		return PartyPlacement2Add1();
	}


	/// <summary>
	/// Keeps the occupant's current bearing from the centre, or uses a random one if it stands
	/// within 0.001 of the centre. It is pushed out to m_GroupRadius and the newcomer goes the same
	/// distance the opposite way.
	/// </summary>
	Vector3 PartyPlacement1Add1() {
		CharacterOverworld cowA = m_PlayersInHex[0];

		Vector3 line = (cowA.transform.position - transform.position);
		Vector3 dir = Quaternion.Euler( 0, UnityEngine.Random.Range( 0f, 360f), 0) * Vector3.forward;

		float dis = line.magnitude;
		if (dis > 0.001f)
			dir = line / dis;

		// move the player in the hex
		cowA.transform.position = transform.position + dir * GameLogic.Instance.m_GroupRadius;

		// add them to the new hex
		Vector3 pos = transform.position - dir * GameLogic.Instance.m_GroupRadius;

		return pos;
	}

	/// <summary>
	/// Only the first two occupants are used. The newcomer goes perpendicular to their line and the
	/// two are placed 120 degrees either side of it, giving three evenly spaced points on the group
	/// radius.
	/// </summary>
	Vector3 PartyPlacement2Add1() {
		CharacterOverworld cowA = m_PlayersInHex[0];
		CharacterOverworld cowB = m_PlayersInHex[1];

		Vector3 line = (cowA.transform.position - cowB.transform.position);
		float dis = line.magnitude;

		Vector3 dir = Quaternion.Euler( 0, UnityEngine.Random.Range( 0f, 360f), 0) * Vector3.forward;

		if (dis > 0.001f)
			dir = line / dis;


		Vector3 perp = Quaternion.Euler( 0, 90, 0) * dir;

		Vector3 posAdd = transform.position + perp * GameLogic.Instance.m_GroupRadius;

		dir = Quaternion.Euler( 0, 120, 0) * perp;
		cowA.transform.position = transform.position + dir * GameLogic.Instance.m_GroupRadius;

		dir = Quaternion.Euler( 0, -120, 0) * perp;
		cowB.transform.position = transform.position + dir * GameLogic.Instance.m_GroupRadius;

		return posAdd;
	}


	/// <summary>
	/// The list is emptied and refilled one by one, so each placement sees only the players placed
	/// before it. A third or later player repositions the first two again.
	/// </summary>
	public void ArrangePlayer() {
		List<CharacterOverworld> list = new List<CharacterOverworld>(m_PlayersInHex);
		m_PlayersInHex.Clear();

		foreach (CharacterOverworld cow in list) {
			cow.transform.position = PartyPlacementAdd1();
			m_PlayersInHex.Add(cow);
		}
	}


	public void AddPortraitHolder() {
		// Sent as an RPC to everyone including this client, carrying this hex's id rather than the
		// object.
		GameFlow.Instance.RPCAllSelf("AddPortraitHolderRPC", GetHexLandID());
	}

	/// <summary>
	/// Creates the portrait holder only once per hex and hides the action-point label while
	/// portraits are shown.
	/// </summary>
	public void AddPortraitHolder2()
	{
		if(m_PortraitHolder==null)
		{
			m_PortraitHolder = uiPortraitHolderManager.Instance.Create(this);
		}
		uiActionPointLabel.Instance.Hide();
		m_PortraitHolder.UpdateDisplay();
	}
	#endregion

	public bool IsScaleDownGroundPlayer(){
		if(m_POI == null) return false;
		return m_POI.IsScaleDownPlayer();
	}

	public bool IsFullscaleGroundPlayer(){
		return !IsScaleDownGroundPlayer();
	}

	/// <summary>
	/// The ground point of interest wins when both exist, so callers asking about any POI see the
	/// air one only on hexes without a ground one.
	/// </summary>
	public MiniHexInfo GetPOI(){
		if(m_POI){
			return m_POI;
		}else if(m_AirPOI){
			return m_AirPOI;
		}

		return null;
	}

	/// <summary>
	/// Checks every land, water and non-walkable hex on the map against the client's callback and
	/// marks the matches with the teleport highlight.
	/// </summary>
	public void SetPickRangeOn(Movement.IPickHexClient _pickClient)
	{
		SetPickRangeList(FTKHex.Instance.m_AllLandHexes, _pickClient);		
		SetPickRangeList(FTKHex.Instance.m_AllWaterHexes, _pickClient);
		SetPickRangeList(FTKHex.Instance.m_AllNonWalkableHexes, _pickClient);
	}

	private void SetPickRangeList(List<HexLand> _hlList, Movement.IPickHexClient _pickClient)
	{
		foreach (var x in _hlList)
		{			
			if(_pickClient.PickHexValidCallback(x))
			{					
				x.SetInRange(InRangeType.Teleport);
				InRangeDrawer.gPickRadiusHexList.Add(x);
			}
		}		
	}

	/// <summary>
	/// Marks every hex in range, travelable or not, since GetRange with All still filters by
	/// CanTravel.
	/// </summary>
	public void SetEffectRangeOn(int _radius)
	{
		List<HexLand> radiusList = new List<HexLand>();
		GetRange(_radius, SelectType.All, radiusList);

		foreach (HexLand hl in radiusList) {
			hl.SetInRange(InRangeType.Effect);
			InRangeDrawer.gEffectRadiusHexList.Add(hl);
		}				
	}

	/// <summary>
	/// Pinging the hex a character already pinged clears the ping. Pinging a new hex first clears
	/// the old one, then announces the new one in chat and marks it.
	/// </summary>
	public void TogglePing(CharacterOverworld _cow)
	{
		//Remove previous Ping
		if(_cow.m_PingHex != HexLandID.NullHexLandID)
		{
			//Cancel Ping if already pinged.
			bool cancelPing = false;
			if(_cow.m_PingHex == GetHexLandID()){
				cancelPing = true;
			}			

			_cow.m_PingHex.GetHexLand().Ping(false, _cow);

			if(cancelPing)
				return;
		}

		//Set Ping
		_cow.m_PingHex = GetHexLandID();

		var message = FTKHub.Localized<Google2u.TextMisc>("STR_chat_drop_ping");
		message = string.Format(message, _cow.m_CharacterStats.m_CharacterName);
		if(uiChatBox.Instance){
			uiChatBox.Instance.AddMessage(Color.white, string.Empty, message);
		}

		Ping(true, _cow);
	}

	//Ping this Hex which has specific player assigned!
	public void Ping(bool _on, CharacterOverworld _cow)
	{
		// Turning on reuses or creates the hex's marker holder and the character's ping marker and
		// tints it with the character colour. Turning off clears the character's ping id and
		// detaches and hides its marker.
		if (_on)
		{
			if(m_MarkerHolder == null)
				m_MarkerHolder = uiQuestMarkerManager.Instance.CreateHolder(this, false);

			if(_cow.m_HexPingMarker == null)
				_cow.m_HexPingMarker = uiQuestMarkerManager.Instance.Assign(m_MarkerHolder);
			else
				_cow.m_HexPingMarker.SetMarker(m_MarkerHolder);

			_cow.m_HexPingMarker.m_IsPing = true;
			_cow.m_HexPingMarker.m_RawImage.color = VisualParams.Instance.m_ColorTints.GetColorCorrect(_cow.m_CharacterStats.m_ColorMain);
			Instantiate(FTKHex.Instance.m_GenericPoiFlashFx,transform.position,Quaternion.identity);

            AudioManager.Instance.AudioEvent("Play_gui_ex_poi_flash",null);
		}
		else
		{
			_cow.m_PingHex = HexLandID.NullHexLandID;
			_cow.m_HexPingMarker.RemoveFromMarkerHolder(m_MarkerHolder);
			_cow.m_HexPingMarker.gameObject.SetActive(false);
		}
	}

	//For scourge cloud quest.
	public static HexLand GetScourgeCloudHexLand()
	{
		// Draws regions at random without replacement from a linked copy. A region qualifies only
		// if every overworld character is farther than the minimum distance and more than half its
		// hexes are revealed; a random revealed hex of the first such region is returned, or null
		// if none.
		LinkedList<HexInfo> allHexInfos = new LinkedList<HexInfo>(FTKHex.Instance.m_HexInfos);

		List<HexLand> RevealedHexs = new List<HexLand>();
		while (allHexInfos.Count > 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, allHexInfos.Count);

			LinkedListNode<HexInfo> hexInfo = allHexInfos.First;
			for (int i = 0; i < randomIndex; i++)
			{
				hexInfo = hexInfo.Next;
			}

			//Get shortest distance from everyone in this area
			float shortestDistance = float.MaxValue;
			
			foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds) 
			{
				float distance = (hexInfo.Value.transform.position - cow.m_Navigator.transform.position).magnitude;
				if (distance < shortestDistance)
					shortestDistance = distance;
			}
			if (shortestDistance > GameLogic.HEX_UNIT * VisualParams.Instance.m_ScourgeCloudMinDist)
			{
				int revealCount = 0;
				RevealedHexs.Clear();
				foreach (HexLand hexLand in hexInfo.Value.m_HexLands)
				{
					if (hexLand.m_IsRevealed)
					{
						RevealedHexs.Add(hexLand);
						++revealCount;
					}
				}
				float ratioRevealed = revealCount / (float)hexInfo.Value.m_HexLands.Length;
				// The ratio divides by the region's full hex count. For example, 3 revealed out of
				// 6 gives 0.5, which does not pass because the test is strictly greater.
				if (RevealedHexs.Count > 0 && ratioRevealed > 0.5f)
				{

					return RevealedHexs[UnityEngine.Random.Range(0, RevealedHexs.Count)];
				}
			}

			allHexInfos.Remove(hexInfo);
		}

		return null;
	}

	public bool IsNormalColor()
	{
		// Arctic, tundra and guardian forest realms report false; every other realm reports true.
		if(m_HexInfo.m_Realm == GridEditor.FTK_realm.ID.Arctic ||
			m_HexInfo.m_Realm == GridEditor.FTK_realm.ID.Tundra ||
				m_HexInfo.m_Realm == GridEditor.FTK_realm.ID.GuardianForest)
			return false;

		return true;
	}
}

/*
 * Runs one utility site on the overworld map. Its ID and optional dock name come from the network
 * instantiation data, and its art is spawned from m_ArtAssets under that ID. Initialize sets its
 * open state through ToggleActivateUtility. The open flag controls the location menu and, for
 * night shops, item selling. Ports stock boats when visited and offer boat repair and reclaim at
 * the game's base cost, and toggling a kraken ward also sets kraken immunity on every hex in its
 * radius.
 */
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

// A utility site: port, night market or boat, stone table, arena, kraken ward or lighthouse.
// Night shops are only up at night; an active kraken ward keeps the kraken off the water around
// it.
public class MiniHexUtility : MiniHexInfo
{
	public enum InstantiationDataUtility
	{
		/// <summary>
		/// The utility's entries follow the base POI entries in the Photon instantiation array, so
		/// its indexes start at the base COUNT.
		/// </summary>
		UtilityID = InstantiationDataPOI.COUNT,
		DockName,
		COUNT
	}

	public Dictionary<FTK_utility.ID, GameObject> m_ArtAssets = new Dictionary<FTK_utility.ID, GameObject>();
	public List<TownManager.ShopType> m_ShopTypes = new List<TownManager.ShopType>();
	public List<int> m_ShopQuantities = new List<int>();

	[FTKSerialize] public FTK_utility.ID m_ID = FTK_utility.ID.None;
	[FTKSerialize] public string m_DockName;
	[FTKSerialize] public bool m_UtilityActivated = true;

	protected override void ResolveInstantiationData()
	{
		object[] data = m_PhotonView.instantiationData;
		m_ID = (FTK_utility.ID)data[(int)InstantiationDataUtility.UtilityID];
		// The dock name is optional: it is read only when the array reaches that index, and is
		// otherwise left as it was.
		if (data.Length > (int)InstantiationDataUtility.DockName)
			m_DockName = (string)data[(int)InstantiationDataUtility.DockName];
	}

	public override void Awake2()
	{
		base.Awake2();
		_instantiateArtAsset();
	}

	protected override void _instantiateArtAsset()
	{
		// m_ArtAssets must hold an entry for m_ID; the dictionary indexer throws
		// KeyNotFoundException for a missing key.
		AttachGameObject(Object.Instantiate(m_ArtAssets[m_ID]), true);
	}

	public override void Initialize()
	{
		base.Initialize();
		// A loaded site keeps its saved open state, while a new one starts open unless it is a
		// night shop. The toggle then applies the state, with _hide true for night shops so a
		// closed one is also hidden.
		if (!m_IsDeserializing)
			m_UtilityActivated = !_isNightShop();
		ToggleActivateUtility(m_UtilityActivated, _isNightShop());
	}

	bool _isNightShop()
	{
		return m_ID == FTK_utility.ID.NightMarket || m_ID == FTK_utility.ID.NightBoat;
	}

	public bool IsArena()
	{
		return m_ID == FTK_utility.ID.LocalArena || m_ID == FTK_utility.ID.AztecArena || m_ID == FTK_utility.ID.TempleTop;
	}

	public override string GetIDString()
	{
		// The type name and the ID name are joined with no separator.
		return m_MiniHexType.ToString() + m_ID;
	}

	public override bool ShowLocationMenu()
	{
		// Both a closed site and a locked site show no menu.
		return m_UtilityActivated && !m_Locked;
	}

	public override bool CanSellItems()
	{
		return _isNightShop() && m_UtilityActivated;
	}

	protected override List<TownManager.ShopType> _getShopTypes()
	{
		return m_ShopTypes;
	}

	protected override List<int> _getShopQuantities()
	{
		return m_ShopQuantities;
	}

	// A port stocks the boats of its realm stage's port levels when it is first visited.
	public void OnVisitShop(CharacterOverworld _cow)
	{
		// Stock is made only while it is empty, so later visits keep what is left; the quantity
		// and shop-type lists passed are empty.
		if (m_ID == FTK_utility.ID.Port && m_ShopItemStock.Count == 0)
			GameLogic.Instance.m_TownManager.CreateNewShopInventoryForPOI(this, GetBoatItemsForSale(), new List<int>(), new List<TownManager.ShopType>(), false, false, false);
		uiBuyMenuHud.Instance.EnableMenu(GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
	}

	public bool OnVisitShopCheck(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		return m_ID == FTK_utility.ID.Port || CanSellItems();
	}

	public void OnTownService(CharacterOverworld _cow)
	{
		uiTownServiceMenu.Instance.EnableMenu(GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
	}

	public bool OnTownServiceCheck(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		// For a port this is always 2, from the override below.
		return GetServices().Count > 0;
	}

	public void PopulateShopItemsMC()
	{
		GenerateShopItems(false, true, false);
	}

	// A night shop that closes also leaves the map until it opens again.
	[PunRPC]
	public void ToggleActivateUtility(bool _activate, bool _hide)
	{
		m_UtilityActivated = _activate;
		// A closed site with _hide false keeps its art visible; the art changes only when opening,
		// or when closing with _hide set.
		if (_activate || _hide)
			m_AttachedObject.SetActive(_activate);
		ActiveFxToggle(_activate, false);
		if (m_ID == FTK_utility.ID.KrakenWard)
		{
			List<HexLand> range = new List<HexLand>();
			// Each hex within the ward radius gets its immunity set to match _activate, so closing
			// the ward clears it on that whole range.
			m_HexLand.GetRange(GameFlow.Instance.m_KrakenWardRadius, HexLand.SelectType.All, range);
			foreach (HexLand hl in range)
				hl.m_KrakenImmune = _activate;
		}
	}

	public override List<MiniHexServiceType> GetServices()
	{
		if (m_ID == FTK_utility.ID.Port)
			return new List<MiniHexServiceType> { MiniHexServiceType.BoatRepair, MiniHexServiceType.BoatReclaim };
		return base.GetServices();
	}

	public override int GetServiceCost(MiniHexServiceType _serviceType, CharacterOverworld _cow, bool _priceScale)
	{
		// The price is the base cost of the service type alone, the same for every hero.
		return GameLogic.Instance.GetServiceBaseCost(_serviceType);
	}
}

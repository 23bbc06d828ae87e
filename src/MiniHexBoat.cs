using GridEditor;
using UnityEngine;

// A boat on the water that carries the heroes aboard. It takes damage in sea fights, sinks at
// zero health, and can be repaired at a port or shore town.
public class MiniHexBoat : MiniHexInfo
{
	public enum InstantiationDataBoat
	{
		BoatItem = InstantiationDataPOI.COUNT,
		Color,
		COUNT
	}

	public GameObject m_ArtAsset;

	[FTKSerialize] public FTK_itembase.ID m_BoatItem;
	[FTKSerialize] public int m_Health;
	[FTKSerialize] public int m_KrakenImmuneTurns;
	[System.NonSerialized] public Color m_Color = Color.white;
	[System.NonSerialized] public bool m_Sunk;

	public bool KrakenImmune
	{
		get { return m_KrakenImmuneTurns > 0; }
	}

	protected override void ResolveInstantiationData()
	{
		m_BoatItem = (FTK_itembase.ID)m_PhotonView.instantiationData[(int)InstantiationDataBoat.BoatItem];
		m_Color = (Color)m_PhotonView.instantiationData[(int)InstantiationDataBoat.Color];
	}

	public override void Awake2()
	{
		base.Awake2();
		_instantiateArtAsset();
	}

	protected override void _instantiateArtAsset()
	{
		AttachGameObject(Object.Instantiate(m_ArtAsset), true);
		foreach (Renderer r in m_AttachedObject.GetComponentsInChildren<Renderer>(true))
		{
			if (r.material != null)
				r.material.color = m_Color;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		if (!m_IsDeserializing)
			m_Health = GetDBEntry().m_BoatHealth;
	}

	public FTK_boat GetDBEntry()
	{
		return FTK_boatDB.GetDB().GetEntryByStringID(m_BoatItem.ToString());
	}

	public override HexLand.Type AppearAs()
	{
		return HexLand.Type.Sea;
	}

	public override void OnPlayerEnter(CharacterOverworld _cow)
	{
		base.OnPlayerEnter(_cow);
		if (!m_CarryingPlayers.Contains(_cow))
			m_CarryingPlayers.Add(_cow);
	}

	public override void OnPlayerExit(CharacterOverworld _cow)
	{
		base.OnPlayerExit(_cow);
		m_CarryingPlayers.Remove(_cow);
	}

	public override void UpdateTurnMC(bool _isNewRound)
	{
		base.UpdateTurnMC(_isNewRound);
		if (m_KrakenImmuneTurns > 0)
			m_KrakenImmuneTurns--;
	}

	[PunRPC]
	public void RepairBoat(int _health)
	{
		m_Health = _health;
	}

	// The boat sinks out of sight; m_Sunk tells the waiting crew it has gone down.
	[PunRPC]
	public void BreakShip()
	{
		TransitionHexAssetDecay(FTK_hexDecayTimeDB.Get(FTK_hexDecayTime.ID.Average).m_Time, 0f, m_AttachedObject.transform.position - Vector3.up * 2.5f, () => m_Sunk = true);
	}
}

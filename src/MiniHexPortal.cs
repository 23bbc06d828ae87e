/*
 * The portal's destination hex is read from the network instantiation data. The location menu is
 * offered only while the destination hex still holds a portal. Entering closes the menu and
 * fast-travels the hero to the destination hex's site.
 */
using GridEditor;
using UnityEngine;

// One of a pair of portals; entering it takes the hero to the other one.
public class MiniHexPortal : MiniHexInfo
{
	public enum InstantiationDataPortal
	{
		/// <summary>
		/// Continues from the base POI data's COUNT, so this entry's index comes right after the
		/// entries every POI sends.
		/// </summary>
		Destination = InstantiationDataPOI.COUNT,
		COUNT
	}

	public GameObject m_ArtAsset;
	[FTKSerialize] public HexLandID m_Destination;

	protected override void ResolveInstantiationData()
	{
		m_Destination = (HexLandID)m_PhotonView.instantiationData[(int)InstantiationDataPortal.Destination];
	}

	public override void Awake2()
	{
		base.Awake2();
		_instantiateArtAsset();
	}

	protected override void _instantiateArtAsset()
	{
		AttachGameObject(Object.Instantiate(m_ArtAsset), true);
	}

	public override bool ShowLocationMenu()
	{
		return m_Destination.GetHexLand().m_POI is MiniHexPortal;
	}

	public void OnEnterPortal(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay.Instance.StartShutdown(null);
		m_Destination.GetHexLand().m_POI.FastTravelTo(_cow);
	}
}

using GridEditor;
using UnityEngine;

// A hex hazard (chaos, fire, volcano, poison, curse): a marker with art that holds no menu and
// is cleaned up by its manager when its destroy rule comes due.
public class MiniHexHazard : MiniHexInfo
{
	public FTK_enemyCombat.DestroyHex m_Destroy = FTK_enemyCombat.DestroyHex.HalfDay;
	public GameObject m_ArtAsset;

	public override void Awake2()
	{
		base.Awake2();
		_instantiateArtAsset();
	}

	protected override void _instantiateArtAsset()
	{
		AttachGameObject(Object.Instantiate(m_ArtAsset), true);
	}

	public override void Initialize()
	{
		base.Initialize();
		if (!m_IsDeserializing)
			AppearHex(FTK_hexDecayTime.ID.Average, true);
	}
}

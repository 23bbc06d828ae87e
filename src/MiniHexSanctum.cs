/*
 * Instantiation data sets the sanctum's ID and grand flag. Awake2 then builds its art from the
 * sanctum stats row and keeps the art's mesh renderer and light. Initialize applies the saved
 * state: a broken sanctum gets the broken art; a claimed one gets lit visuals and a deactivated
 * hex; an unclaimed one stays dark with its active effects on. Devote counts are kept in
 * PlayerPrefs, one key per sanctum ID.
 */
using GridEditor;
using UnityEngine;

// A sanctum on the map. A hero may devote to it for its modifier; a scourge can break it for
// good. How often each sanctum was devoted to is kept across games.
public class MiniHexSanctum : MiniHexInfo
{
	/// <summary>
	/// SanctumID sits at the base POI data's COUNT and Grand right after it, so the sender must use
	/// the same order.
	/// </summary>
	public enum InstantiationDataSanctum
	{
		SanctumID = InstantiationDataPOI.COUNT,
		Grand,
		COUNT
	}

	[FTKSerialize] public FTK_sanctumStats.ID m_ID = FTK_sanctumStats.ID.None;
	[FTKSerialize] public bool m_Grand;
	[FTKSerialize] public bool m_SanctumClaimed;
	[FTKSerialize] public bool m_SanctumBroken;
	[FTKSerialize] public FTKPlayerID m_DevotedPlayer = FTKPlayerID.Null;

	/// <summary>
	/// Found in the attached art when it is built, and passed to SanctumManager to switch the
	/// sanctum's visuals on or off.
	/// </summary>
	[System.NonSerialized] public Renderer m_MeshRenderer;
	[System.NonSerialized] public Light m_SanctumLight;

	protected override void ResolveInstantiationData()
	{
		m_ID = (FTK_sanctumStats.ID)m_PhotonView.instantiationData[(int)InstantiationDataSanctum.SanctumID];
		m_Grand = (bool)m_PhotonView.instantiationData[(int)InstantiationDataSanctum.Grand];
	}

	public override void Awake2()
	{
		base.Awake2();
		_instantiateArtAsset();
	}

	protected override void _instantiateArtAsset()
	{
		// The grand flag picks which of the row's two art assets is used.
		FTK_sanctumStats db = FTK_sanctumStatsDB.Get(m_ID);
		AttachGameObject(Object.Instantiate(m_Grand ? db.m_ArtAssetGrand : db.m_ArtAsset), true);
		m_MeshRenderer = m_AttachedObject.GetComponentInChildren<MeshRenderer>(true);
		m_SanctumLight = m_AttachedObject.GetComponentInChildren<Light>(true);
	}

	public override void Initialize()
	{
		base.Initialize();
		// Only a new sanctum takes its hidden flag from the game definition; a deserialized one
		// keeps the flag it was loaded with.
		if (!m_IsDeserializing)
			m_Hidden = GameLogic.Instance.GetGameDef().m_HideSanctums;
		if (m_Hidden)
			HidePoi();
		// Checked first, and returns, so a broken sanctum gets neither claimed visuals nor the
		// effect toggle below.
		if (m_SanctumBroken)
		{
			DoBreakSanctum();
			return;
		}
		if (m_SanctumClaimed)
		{
			SanctumManager.SanctumVisualOn(m_ID, m_MeshRenderer, m_SanctumLight);
			DeactivateHex();
		}
		else
		{
			SanctumManager.SanctumVisualOff(m_ID, m_MeshRenderer, m_SanctumLight);
		}
		// Active effects stay on only while the sanctum is unclaimed.
		ActiveFxToggle(!m_SanctumClaimed, false);
	}

	public override string GetIDString()
	{
		return m_ID.ToString();
	}

	public override bool ShowLocationMenu()
	{
		// The menu is offered only while the sanctum is still active and unbroken.
		return !m_Deactivated && !m_SanctumBroken;
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile profile = base.GetPOIProfile();
		profile.m_Effect = GetModDisplay(m_ID, m_Grand, true);
		profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod];
		profile.m_StateCleared = m_SanctumBroken;
		return profile;
	}

	// The sanctum's art is swapped for the broken one, and it stays deactivated.
	public void DoBreakSanctum()
	{
		m_SanctumBroken = true;
		// Initialize also runs this for a sanctum that was loaded broken, which rebuilds the
		// broken art after a load.
		AttachGameObject(Object.Instantiate(m_Grand ? FTKHex.Instance.m_BrokenSanctumGrand : FTKHex.Instance.m_BrokenSanctum), true);
		ActiveFxToggle(false, false);
		// Skips deactivating a hex that a claim already deactivated.
		if (!m_Deactivated)
			DeactivateHex();
	}

	// Sanctum01 devotes with modifier Sanctum01, its grand form with Sanctum01E.
	public static FTK_characterModifier.ID GetSanctumModifierID(FTK_sanctumStats.ID _id, bool _grand)
	{
		return FTK_characterModifier.GetEnum(_id.ToString() + (_grand ? "E" : string.Empty));
	}

	public static string GetModDisplay(FTK_sanctumStats.ID _id, bool _grand, bool _format)
	{
		return CharacterSkills.GetModDisplay(FTK_characterModifierDB.Get(GetSanctumModifierID(_id, _grand)), _format);
	}

	public static string GetSanctumModDisplay(FTK_sanctumStats.ID _id, bool _grand)
	{
		// Same as GetModDisplay with formatting on.
		return GetModDisplay(_id, _grand, true);
	}

	public static int GetDevoteCount(FTK_sanctumStats.ID _id)
	{
		// The key is "SanctumDevote_" plus the ID name, e.g. SanctumDevote_Sanctum01; PlayerPrefs
		// gives 0 for a sanctum never devoted to. The count lives in PlayerPrefs, not in the game
		// save, so it carries over between games.
		return PlayerPrefs.GetInt("SanctumDevote_" + _id);
	}

	public static void SetDevoteCount(FTK_sanctumStats.ID _id, int _count)
	{
		PlayerPrefs.SetInt("SanctumDevote_" + _id, _count);
	}
}

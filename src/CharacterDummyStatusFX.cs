/*
 * Drives a character's status and action effects (turn and defend markers, item, proficiency,
 * focus, hit and follow effects), all kept as children of this object. Initialize must run first,
 * since most methods read the stored CharacterEventListener for its dummy, overworld hex and body
 * attach points. Awake records the direct children so that AllOff can pull every effect back under
 * this object and hide it, and it builds a pool of five focus effects. Most "On" methods go
 * through RecursiveOn, which restarts an effect in place. SetFollowFx instead reparents an effect
 * onto a body point until it is toggled off.
 */
using UnityEngine;
using FullInspector;
using System.Collections.Generic;
using GridEditor;

public class CharacterDummyStatusFX : BaseBehavior
{
    public GameObject m_TurnMarker;
    public GameObject m_TurnMarkerAOE;
    public GameObject m_DefendMarker;
    public GameObject m_DefendMarkerAoe;
    public GameObject m_DefendMarkerSplashCentre;
    public GameObject m_DefendMarkerSplashLeft;
    public GameObject m_DefendMarkerSplashRight;
    public GameObject m_MagicDefend;
    public GameObject m_MagicDissapear;
    public GameObject m_MagicReappear;
    public GameObject m_SurprisedMarker;
    public GameObject m_FleeSmokeBomb;
    public GameObject m_ItemGeneralFx;
    public GameObject m_ItemHealFx;
    public GameObject m_ItemCureFx;
    public GameObject m_ResurrectFx;
    public GameObject m_ActionFocusFx;
    public GameObject m_ActionCriticalFx;
    public GameObject m_ActionProficiencyFx;
    public GameObject m_ActionOffenseUpFx;
    public GameObject m_ActionDefenseUpFx;
    public GameObject m_LevelUpFx;

    /// <summary>
    /// Pool of five focus effects built in Awake: slot 0 is m_ActionFocusFx itself and slots 1 to 4
    /// are clones. It is not serialized, so it is rebuilt on every Awake.
    /// </summary>
    [System.NonSerialized]
    public GameObject[] m_ActionFocusFxArray = null;
    /// <summary>
    /// Holds the direct children captured in Awake before the focus clones exist, so the clones are
    /// not in this list and AllOff does not touch them.
    /// </summary>
    List<Transform> m_AllFx = new List<Transform>();

    /// <summary>
    /// Effects keyed by proficiency category for SetFollowFx; when a subcategory entry exists in
    /// m_SubFollowFx, it is used instead of the category entry.
    /// </summary>
    public Dictionary<ProficiencyBase.Category, GameObject> m_FollowFx;
    public Dictionary<ProficiencyBase.SubCategory, GameObject> m_SubFollowFx;

    /// <summary>
    /// Static, so a single cache of hit effect prefabs is shared by every instance; it also stores
    /// null prefabs, which PlayHitEffect then skips.
    /// </summary>
    static Dictionary<FTK_hitEffect.ID, HitEffect> _hitEffectCache = new Dictionary<FTK_hitEffect.ID, HitEffect>();

    CharacterEventListener _characterEventListener { get; set; }

    /// <summary>
    /// Hands the listener's dummy to the flasher on each of the seven turn and defend markers. A
    /// null listener leaves the markers untouched but is still stored, and SetFollowFx then returns
    /// early.
    /// </summary>
    public void Initialize(CharacterEventListener _cel)
    {
        _characterEventListener = _cel;
        if (_cel)
        {
            m_TurnMarker.GetComponent<DummyMarkerFlasher>().m_Dummy = _cel.m_Dummy;
            m_TurnMarkerAOE.GetComponent<DummyMarkerFlasher>().m_Dummy = _cel.m_Dummy;
            m_DefendMarker.GetComponent<DummyMarkerFlasher>().m_Dummy = _cel.m_Dummy;
            m_DefendMarkerAoe.GetComponent<DummyMarkerFlasher>().m_Dummy = _cel.m_Dummy;
            m_DefendMarkerSplashCentre.GetComponent<DummyMarkerFlasher>().m_Dummy = _cel.m_Dummy;
            m_DefendMarkerSplashLeft.GetComponent<DummyMarkerFlasher>().m_Dummy = _cel.m_Dummy;
            m_DefendMarkerSplashRight.GetComponent<DummyMarkerFlasher>().m_Dummy = _cel.m_Dummy;
        }
    }

    void Awake()
    {
        base.Awake();
        
        // Only direct children are enumerated; nested objects are hidden along with their parent.
        foreach (Transform t in transform)
        {
            m_AllFx.Add(t);
        }

        // Slot 0 reuses the original, and the other four are clones placed at this position with
        // the original's local rotation and parented here; all five start hidden.
        m_ActionFocusFxArray = new GameObject[5];
        for (int i = 0; i < m_ActionFocusFxArray.Length; ++i)
        {
            if (i == 0)
            {
                m_ActionFocusFxArray[i] = m_ActionFocusFx;
            }
            else
            {
                m_ActionFocusFxArray[i] = Instantiate(m_ActionFocusFx, transform.position, m_ActionFocusFx.transform.localRotation) as GameObject;
                m_ActionFocusFxArray[i].transform.parent = transform;
            }
            m_ActionFocusFxArray[i].SetActive(false);
        }
        
        AllOff();
    }

    void OnDisable()
    {
        // The focus clones are not in m_AllFx, so they are switched off here explicitly.
        _allFocusOff();
    }
	
	/// <summary>
	/// Plays the effect on the Overlay layer in combat, or on the Overworld layer when _overworld
	/// is true, and passes the listener along. None returns at once, and the first use of an id
	/// fetches its prefab from FTK_hitEffectDB into the cache.
	/// </summary>
	public void PlayHitEffect(FTK_hitEffect.ID _hitID, bool _overworld)
	{                
		if (_hitID == FTK_hitEffect.ID.None)
			return;

		if (_hitEffectCache == null)
		    _hitEffectCache = new Dictionary<FTK_hitEffect.ID, HitEffect>();

        if (!_hitEffectCache.ContainsKey(_hitID))
            _hitEffectCache[_hitID] = FTK_hitEffectDB.Get(_hitID).m_Prefab;
        
		if (_hitEffectCache[_hitID] != null)
		{
            _hitEffectCache[_hitID].Play(!_overworld ? LayerMask.NameToLayer("Overlay") :
                                                       LayerMask.NameToLayer("Overworld"), _characterEventListener);
		}
	}
	
	/// <summary>
	/// Restarts an effect. If it is already active, it and its direct children are switched off
	/// first, so that switching them on again re-runs their enable logic instead of leaving a
	/// running effect untouched. Only one level of children is toggled, and the root is moved onto
	/// the hex first when off the battlefield.
	/// </summary>
	public void RecursiveOn(Transform _t)
	{
	    if (_t.gameObject.activeSelf)
		{
			_t.gameObject.SetActive(false);
			foreach (Transform t in _t)
			{
				t.gameObject.SetActive(false);
			}
		}

		_centerOnHex();
	    _t.gameObject.SetActive(true);
		foreach (Transform t in _t)
		{
			t.gameObject.SetActive(true);
		}
	}
	
    public void AllOff()
    {
        foreach(Transform t in m_AllFx)
        {
            // Reparenting here undoes SetFollowFx, which moves effects onto body attach points.
            t.parent = transform;
            t.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// First plays a sound chosen by the item's object type; an id missing from the item table
    /// keeps type none and plays no sound. Then it picks the effect by exact item id: the two heal
    /// ids get the heal effect, the two cure ids the cure effect, and any other id, None included,
    /// the general effect.
    /// </summary>
    public void ItemFXOn(FTK_itembase.ID _item = FTK_itembase.ID.None)
    {
        _centerOnHex();

        FTK_itembase.ObjectType itemObject = FTK_itembase.ObjectType.none;
        if (FTK_itemsDB.GetDB().IsContain(_item))
            itemObject = FTK_itemsDB.GetDB().GetEntry(_item).m_ObjectType;

        switch (itemObject)
        {
            case FTK_itembase.ObjectType.herb:
                AudioManager.Instance.AudioEvent("Play_com_buff_cure", null);
                break;
            case FTK_itembase.ObjectType.orb:
                break;
        }

        switch (_item)
        {
            case FTK_itembase.ID.herbGodsbeard1:
            case FTK_itembase.ID.herbFiresilk:
                m_ItemHealFx.SetActive(true);
                break;
            case FTK_itembase.ID.herbPanax1:  
            case FTK_itembase.ID.orbFullCure:
                m_ItemCureFx.SetActive(true);
                break;
            default:
                m_ItemGeneralFx.SetActive(true);
                break;
        }
    }

    public void LevelUpFxOn()
    {
        RecursiveOn(m_LevelUpFx.transform);
    }

    public void ResurrectFxOn()
    {
        RecursiveOn(m_ResurrectFx.transform);
    }
    
    public void ProficiencyFXOn(FTK_proficiencyTable.ID _prof)
    {
		if (_prof == FTK_proficiencyTable.ID.None)
			return;

	    // Needs Initialize to have stored a listener; enemy dummies get a different special-attack
	    // sound from players.
	    if (_characterEventListener.m_Dummy is EnemyDummy)
		    AudioManager.Instance.AudioEvent("Play_com_special_attack_enemy");
		else
		    AudioManager.Instance.AudioEvent("Play_com_special_attack_player");

		RecursiveOn(m_ActionProficiencyFx.transform);
		
		// The tint is applied after RecursiveOn, to every particle system under the effect, nested
		// ones included.
		Color col = TableManager.Instance.Get<FTK_proficiencyTableDB>().GetEntry(_prof).m_Tint;
		
		ParticleSystem[] children = m_ActionProficiencyFx.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem child in children)
		{
			child.startColor = col;
		}
	}
    
    public void TauntFxOn()
    {
        RecursiveOn(m_ActionDefenseUpFx.transform);
    }

    public void SmokeBomb()
    {
        RecursiveOn(m_FleeSmokeBomb.transform);
    }

    public void MagicDissappear()
    {
        RecursiveOn(m_MagicDissapear.transform);
    }
    public void MagicReappear()
    {
        RecursiveOn(m_MagicReappear.transform);
    }

    public void MagicDefend()
    {
        RecursiveOn(m_MagicDefend.transform);
    }

    public void CriticalFXOn()
    {
        RecursiveOn(m_ActionCriticalFx.transform);
    }
    

    private void _allFocusOff()
    {
        foreach (GameObject g in m_ActionFocusFxArray)
        {
            g.SetActive(false);
        }
    }

    private void _centerOnHex()
    {
        // Moves the whole effect root only when there is no combat dummy and the overworld
        // character stands on a hex; in combat the position is left alone.
        if (_characterEventListener.m_Dummy == null && _characterEventListener.m_CharacterOverworld.m_HexLand)
        {
            transform.position = _characterEventListener.m_CharacterOverworld.m_HexLand.transform.position;
        }
    }

    public void FocusFXOn()
    {
        _centerOnHex();

        // Lights the first hidden slot, so up to five focus effects can show at once. For example,
        // with slots 0 and 1 active, slot 2 is lit. When all five are active none is added, yet
        // the sound still plays.
        for (int i = 0; i < m_ActionFocusFxArray.Length; ++i)
        {
            if (!m_ActionFocusFxArray[i].activeSelf)
            {
                m_ActionFocusFxArray[i].SetActive(true);
                break;
            }
        }
        AudioManager.Instance.PlayFocusSound();
    }

    public void SetFollowFx(ProficiencyBase _profBase, bool _toggle)
    {
        SetFollowFx(_profBase.m_Category, _profBase.m_SubCategory, _toggle);
    }
    public void SetFollowFx(ProficiencyBase.Category _cat, ProficiencyBase.SubCategory _subCat, bool _toggle)
    {
		if (_characterEventListener == null)
			return;

        if (_toggle)
        {
            // The attach point defaults to the chest. Stunned and dazed go above the head, and
            // entangle and petrify go on the dummy root.
            Transform attach = _characterEventListener.m_TargetChest;
            // none target attachment for shared proficiencies
            if (_cat == ProficiencyBase.Category.Stunned ||
                _cat == ProficiencyBase.Category.Dazed)
            {
                attach = _characterEventListener.m_TargetTopHead;
            }
            else if (_cat == ProficiencyBase.Category.Entangle ||
                     _cat == ProficiencyBase.Category.Petrify)
            {
                attach = _characterEventListener.m_Dummy.transform;
            }

            // A subcategory effect is preferred, and the category effect is used only when the
            // subcategory has none; nothing plays when neither exists.
            if (m_SubFollowFx.ContainsKey(_subCat) && m_SubFollowFx[_subCat] != null)
            {
                RecursiveOn(m_SubFollowFx[_subCat].transform);
                m_SubFollowFx[_subCat].transform.parent = attach;
                // Zeroing the local position and resetting the scale pins the effect onto the
                // attach point, wherever it was before.
                m_SubFollowFx[_subCat].transform.localPosition = Vector3.zero;
                m_SubFollowFx[_subCat].transform.localScale = Vector3.one;
            }
            else if (m_FollowFx.ContainsKey(_cat) && m_FollowFx[_cat] != null)
            {
                RecursiveOn(m_FollowFx[_cat].transform);
                m_FollowFx[_cat].transform.parent = attach;
                m_FollowFx[_cat].transform.localPosition = Vector3.zero;
                m_FollowFx[_cat].transform.localScale = Vector3.one;
            }
        }
        else
        {
            // Switching off uses the same precedence, so it finds the effect that was switched on
            // as long as the dictionaries are unchanged. The effect is moved back under this
            // object before it is hidden.
            if (m_SubFollowFx.ContainsKey(_subCat) && m_SubFollowFx[_subCat] != null)
            {
                m_SubFollowFx[_subCat].transform.SetParent(transform);
                m_SubFollowFx[_subCat].gameObject.SetActive(false);
            }
            else if (m_FollowFx.ContainsKey(_cat) && m_FollowFx[_cat] != null)
            {
                m_FollowFx[_cat].transform.SetParent(transform);
                m_FollowFx[_cat].gameObject.SetActive(false);
            }
        }
    }

}

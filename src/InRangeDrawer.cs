using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives in-range highlighting for combat and pickup; callers are expected to call every frame so
/// the delay timer grows.
/// </summary>
public class InRangeDrawer : MonoBehaviour 
{
	private bool 					m_IsOn;
	private float					m_Timer;

	[System.NonSerialized]
	public HexLand					m_HexLand;

	private List<HexLand>			m_PickupRangeHex;

	public static List<HexLand>		gPickRadiusHexList = new List<HexLand>();
	public static List<HexLand>		gEffectRadiusHexList = new List<HexLand>();

	void Awake()
	{
		m_IsOn = false;
		m_Timer = 0.0f;
	}
    public bool IsOn
    {
        get
        {
            return m_IsOn;
        }
    }
	/// <summary>
	/// Each call while on adds one frame's delta; passing _delay false skips the wait by setting
	/// the timer to infinity.
	/// </summary>
	public void SetCombat(CharacterOverworld _sourceCow, MiniHexInfo _sourceHex, bool _on, int _radius, bool _delay, bool _rangeBonus)
	{
        
        if (_on) 
		{
			if (m_IsOn) 
			{
				m_Timer += Time.deltaTime;
			}
			else 
			{
				m_IsOn = true;
				m_Timer = 0.0f;
			}
		}
		else
		{
			m_IsOn = false;
		}

		if (!_delay) 
		{
			m_IsOn = _on;
			m_Timer = float.PositiveInfinity;
		}

		bool inRangeOn = ((m_IsOn == true) && (m_Timer > VisualParams.Instance.m_InRangeDelay));
		bool isOff = (m_IsOn == false);

		// Still on but within the delay: nothing changes yet.
		if (!isOff && !inRangeOn) 
		{
			return;
		}

		List<HexLand> hexList = new List<HexLand>();
		List<HexLand> bonusHexList = new List<HexLand>();

		_sourceHex.m_HexLand.GetCombatRange (_sourceCow, _radius, _rangeBonus, hexList, bonusHexList);

		if (inRangeOn) 
		{
			// Clear All Paths so that we don't draw one over the In Range Markers
			Movement.Instance.ClearAllPaths ();
			
			List<CharacterEventListener> avatarList = new List<CharacterEventListener> ();

			bool isTypeEnemyCamp = (_sourceHex is MiniHexEnemyCamp);
			bool isTypeHaunt = (_sourceHex is MiniHexHaunt);
			
			// A haunt's own listener is not added to the avatar list.
			if (!isTypeHaunt) {
				CharacterEventListener cel = _sourceHex.GetComponentInChildren<CharacterEventListener> ();
				avatarList.Add (cel);
			}

			_sourceHex.m_HexLand.SetInRange (HexLand.InRangeType.Normal);

			for (int i = 0; i < hexList.Count; ++i) 
			{
				bool addAsInRange = false;


				if(hexList[i].CanTravel())
				{
					// Handle Players
					if (hexList [i].m_PlayersInHex.Count > 0) {
						foreach (CharacterOverworld cow in hexList[i].m_PlayersInHex) {
                            if (!cow.IsInDungeon() && !cow.m_WaitForRespawn)
                            {
                                avatarList.Add(cow.m_Avatar);
							}
						}
					}

					// Handle MiniHexInfos
					if (!hexList [i].m_POI) 
					{
						// Empty Hex
						addAsInRange = true;
					} else if (hexList [i].m_POI) {
						// Enemies never count as in range from an encounter or a hex with an
						// encounter quest.
						if ((_sourceHex is MiniEncounter || _sourceHex.HasEncounterQuest()) && hexList [i].m_POI is MiniHexEnemy) {
							continue;
						}

						// Normal sources reach single enemies but not enemy camps; a camp source
						// reaches non-enemy points of interest; a haunt source reaches only
						// non-enemy ones.
						if (!isTypeHaunt && !isTypeEnemyCamp && hexList [i].m_POI is MiniHexEnemy && !(hexList [i].m_POI is MiniHexEnemyCamp)) 
						{
							addAsInRange = true;

							CharacterEventListener cel = hexList [i].m_POI.GetComponentInChildren<CharacterEventListener> ();

							if (cel && !avatarList.Contains (cel)) {
								avatarList.Add (cel);
							}
						} 
						else if (!isTypeHaunt && isTypeEnemyCamp != false && !(hexList [i].m_POI is MiniHexEnemy)) {
							addAsInRange = true;
						} 
						else if (!(hexList [i].m_POI is MiniHexEnemy)) {
							addAsInRange = true;
						}
					}

					if (addAsInRange) {
						hexList [i].SetInRange (HexLand.InRangeType.Normal);
					}
				}
			} // for

			if (_rangeBonus) 
			{
				for (int i = 0; i < bonusHexList.Count; ++i) 
				{
					if(bonusHexList[i].CanTravel())
					{
						// Handle Players
						if (bonusHexList [i].m_PlayersInHex.Count > 0) 
						{
							foreach (CharacterOverworld cow in bonusHexList[i].m_PlayersInHex) 
							{
								
								// Bonus range highlights only other characters able to support
								// combat, not the source.
								if (cow.IsInSupportCombatRange() && cow != _sourceCow) {
									CharacterEventListener cel = cow.GetComponentInChildren<CharacterEventListener> ();
									avatarList.Add (cel);

									bonusHexList [i].SetInRange (HexLand.InRangeType.Bonus);
								}
							}
						}
					}
				}
			}

			{
				// Dimming fades in from 0 to 1 over m_InRangeFull seconds after the delay ends.
				float radialNormalized = Mathf.Clamp01((m_Timer - VisualParams.Instance.m_InRangeDelay) / VisualParams.Instance.m_InRangeFull);

				GameLogic.Instance.DimWorld (hexList, avatarList, radialNormalized, _sourceHex);
			}
		} 
		else 
		{
			List<HexLand>[] lists = new List<HexLand>[] {hexList, bonusHexList};

			foreach (List<HexLand> currentList in lists) 
			{
				for (int i = 0; i < currentList.Count; ++i) 
				{
					currentList [i].SetInRange (HexLand.InRangeType.None);
					currentList [i].SetIdle ();

					// Turning off re-flashes the current player's hex only while movement is
					// tracking.
					if (currentList [i].m_PlayersInHex.Contains (GameLogic.Instance.GetCurrentCOW ()) && FTKHub.Instance.m_Movement.ActiveStateName == "Tracking") {
						currentList [i].Flash ();
					}
				}
			}

			Movement.Instance.m_CursorHexRenderer.gameObject.SetActive (true);
			GameLogic.Instance.UndimWorld ();
		}
	}

	/// <summary>
	/// Same timer rules as SetCombat; the pickup range is computed once when turned on and reused,
	/// so turning off clears exactly the hexes highlighted.
	/// </summary>
	public void SetPickup(MiniHexInfo _en, bool _on, int _radius, bool _delay)
	{
		if (_on) 
		{
			if (m_IsOn) 
			{
				m_Timer += Time.deltaTime;
			} 
			else 
			{
				m_IsOn = true;
				m_Timer = 0.0f;
			}
		} 
        else 
		{
			m_IsOn = false;
		}

		if (!_delay) 
		{
			m_IsOn = _on;
			m_Timer = float.PositiveInfinity;
		}

		bool inRangeOn = ((m_IsOn == true) && (m_Timer > VisualParams.Instance.m_InRangeDelay));
		bool isOff = (m_IsOn == false);

		List<HexLand> hexList = null;

		if (m_IsOn)
		{
			if(m_PickupRangeHex == null)
			{
				// if we are opening it up then instance the list
				hexList = new List<HexLand>();
				// and calculate the range
				_en.GetPickupRange(hexList);
				// and save it for later use when we close this encounter up.
				m_PickupRangeHex = new List<HexLand>(hexList);
			}
			else
			{
				// if we are trying to open it and we already have an instance of a list which we calculated
				// during a previous run then just copy it now.
				hexList = new List<HexLand>(m_PickupRangeHex);
			}
		}
		else
		{
			if(m_PickupRangeHex != null)
			{
				// otherwise clean it up by copying it to the local list
				hexList = new List<HexLand>(m_PickupRangeHex);
				// now kill it for next time.
			}
			else
			{
				// this should never happen, but I would like to know about it if it does.
				Debug.Log("InRangeDrawer::Error");
				hexList = new List<HexLand>();
			}
			// Dropping the cache makes the next on state recalculate the range.
			m_PickupRangeHex = null;
		}

		// early out
		if(!inRangeOn && !isOff)
		{
			return;
		}

		// edge case where the chest was already opened and there are no other players around to worry about
		if(hexList.Count == 0)
		{
			return;
		}

		if(inRangeOn)
		{
			// clean up any other movements and such
			Movement.Instance.ClearAllPaths();
			// collect the list of avatars
			List<CharacterEventListener> avatarList = new List<CharacterEventListener> ();

			// set the chest as in range location
			_en.m_HexLand.SetInRange(HexLand.InRangeType.Pickup);

			// for each location found
			for(int i = 0; i < hexList.Count; ++i)
			{
				// if there are players on it
				if (hexList [i].m_PlayersInHex.Count > 0) 
				{
					// then they are also a valid target
					foreach (CharacterOverworld cow in hexList[i].m_PlayersInHex) 
					{
						// Players already carrying this item are left out of the avatar list.
						if(!cow.m_WaitForRespawn && _en.m_CarryingPlayers.Contains(cow) == false)
						{
							avatarList.Add (cow.m_Avatar);
						}
					}
				}
				// mark all of the hex's described by the search as valid paths.
				hexList[i].SetInRange(HexLand.InRangeType.Pickup);
			}

			{
				float radialNormalized = Mathf.Clamp01((m_Timer - VisualParams.Instance.m_InRangeDelay) / VisualParams.Instance.m_InRangeFull);

				GameLogic.Instance.DimWorld (hexList, avatarList, radialNormalized, _en);
			}
		} 
		else 
		{
			List<HexLand>[] lists = new List<HexLand>[] {hexList};

			foreach (List<HexLand> currentList in lists) 
			{
				for (int i = 0; i < currentList.Count; ++i) 
				{
					currentList [i].SetInRange (HexLand.InRangeType.None);
					currentList [i].SetIdle ();

					if (currentList [i].m_PlayersInHex.Contains (GameLogic.Instance.GetCurrentCOW ()) && FTKHub.Instance.m_Movement.ActiveStateName == "Tracking") {
						currentList [i].Flash ();
					}
				}
			}

			Movement.Instance.m_CursorHexRenderer.gameObject.SetActive (true);
			GameLogic.Instance.UndimWorld ();
		}
	}
	/// <summary>
	/// Previous pick highlights are cleared before the hex sets the new range.
	/// </summary>
	public void SetPickRadiusOn (Movement.IPickHexClient _pickClient)
	{
		ClearRadiusPick();
		gPickRadiusHexList.Clear();
		m_HexLand.SetPickRangeOn (_pickClient);
	}

	public void SetEffectRadiusOn (int _radius)
	{
		ClearRadiusEffect();
		gEffectRadiusHexList.Clear ();
		m_HexLand.SetEffectRangeOn (_radius);
	}

	public static void ClearRadiusPick ()
	{
		foreach (HexLand hex in gPickRadiusHexList) 
		{
			hex.SetInRange(HexLand.InRangeType.None);
		}
		gPickRadiusHexList.Clear ();
	}

	
	/// <summary>
	/// Hexes also in the pick list fall back to Teleport highlighting instead of none, so clearing
	/// an effect keeps the pick range visible.
	/// </summary>
	public static void ClearRadiusEffect ()
	{
		foreach (HexLand hex in gEffectRadiusHexList)
		{
            if (gPickRadiusHexList.Contains (hex))
            {
                hex.SetInRange (HexLand.InRangeType.Teleport);
            }
            else
            {
                hex.SetInRange (HexLand.InRangeType.None);
            }
        }
        gEffectRadiusHexList.Clear ();
	}
}

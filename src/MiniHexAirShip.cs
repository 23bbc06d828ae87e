/*
 * Drives an airship point of interest on the hex map through the states Landed, Between and InAir,
 * and keeps the attached airship model parented to it. Location menu actions broadcast
 * AirShipLaunchRPC to every client. That RPC can first board nearby players, then starts a
 * coroutine that moves the model's height along a curve and ends with Launch or Land. Before
 * broadcasting, the initiating client sets m_LandAck to the number of unique clients. Each client
 * then acknowledges to the initiator, and the initiator's coroutine waits until the count reaches
 * zero. The state is carried in slot 4 of the Photon instantiation data, read in Awake2 and
 * written back in StateDataSerializePrepare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using Google2u;
using Rewired;
using StatsAchievements;
using UnityEngine;

public class MiniHexAirShip : MiniHexInfo
{
	/// <summary>
	/// Between marks a launch or landing in progress; every menu check below tests for Landed or
	/// InAir, so none of them pass during that time.
	/// </summary>
	[FTKSerialize]
	public MiniHexAirShip.State m_State;

	
	public AirShip m_AirShip;

	[NonSerialized]
	public Animator m_Animator;

	/// <summary>
	/// Acknowledgements still outstanding for the current launch, land or pickup; the initiator's
	/// coroutine waits on it, while other clients never read it.
	/// </summary>
	private int m_LandAck;

	
	public override bool HasMoreInfo
	{
		get
		{
			return this.m_State == MiniHexAirShip.State.Landed;
		}
	}

	
	public override void Awake2()
	{
		// Slot 4 matches InstantiationDataAirShip.State, so the saved state is restored before the
		// base setup runs.
		this.m_State = (MiniHexAirShip.State)this.m_PhotonView.instantiationData[4];
		base.Awake2();
		this.m_AirShip = this.m_AttachedObject.GetComponent<AirShip>();
		this.m_Animator = base.GetComponentInChildren<Animator>();
		if (this.m_Animator == null)
		{
			Debug.LogError("Airship animator doesn't exist");
		}
		// The model is reparented under this object and its local transform is reset, so the
		// launch and land animations only have to change its local y.
		this.m_AttachedObject.transform.parent = base.transform;
		this.m_AttachedObject.transform.localPosition = Vector3.zero;
		this.m_AttachedObject.transform.localRotation = Quaternion.identity;
		this.m_AttachedObject.transform.localScale = Vector3.one;
	}

	
	/// <summary>
	/// Left empty, so this override creates no art asset; the visible model is m_AttachedObject.
	/// </summary>
	protected override void _instantiateArtAsset()
	{
	}

	
	public override void Initialize()
	{
		base.Initialize();
		// Any state other than Landed, Between included, snaps the model straight to flight height
		// without animating, calls Launch and ends as InAir.
		if (this.IsOnLand())
		{
			this.m_Animator.SetTrigger("groundIdle");
		}
		else
		{
			Vector3 localPosition = this.m_AttachedObject.transform.localPosition;
			this.m_AttachedObject.transform.localPosition = new Vector3(localPosition.x, VisualParams.Instance.m_AirShipHeight, localPosition.z);
			this.m_Animator.SetTrigger("takeoff");
			this.Launch();
			this.m_State = MiniHexAirShip.State.InAir;
		}
	}

	
	public override void StateDataSerializePrepare()
	{
		Debug.Log("[MiniHexAirShip.StateDataSerializePrepare] ENTERED");
		base.StateDataSerializePrepare();
		// Stores the current state and hex position in slots 4, 1 and 2, so Awake2 on a recreated
		// object can restore them.
		this.m_PhotonView.instantiationData[4] = this.m_State;
		this.m_PhotonView.instantiationData[1] = this.m_HexLand.m_ParentIndex;
		this.m_PhotonView.instantiationData[2] = this.m_HexLand.m_Index;
		Debug.Log("[MiniHexAirShip.StateDataSerializePrepare] EXIT");
	}

	
	public override bool ShowLocationMenu()
	{
		// m_HexLand is tested through its implicit bool conversion, so a ship in the air shows the
		// menu only while someone is aboard and it has a hex.
		return this.m_State == MiniHexAirShip.State.Landed || (this.m_CarryingPlayers.Count > 0 && this.m_HexLand);
	}

	
	public override MiniHexInfo.PoiProfile GetPOIProfile()
	{
		MiniHexInfo.PoiProfile poiProfile = new MiniHexInfo.PoiProfile();
		poiProfile.m_Title = this.GetPOIDisplayValue();
		poiProfile.m_Effect = FTKHub.Localized<TextInfo>("STR_airshipEffect");
		poiProfile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod];
		return poiProfile;
	}

	
	public void OnLoadParty(CharacterOverworld _cow)
	{
		// The menu closes first, then every client including this one receives PartyEnterHex with
		// the nearby players other than the caller.
		uiLocationMenuDisplay.Instance.StartShutdown(null);
		FTKPlayerID[] array = FTKUtil.ListToArray<FTKPlayerID>(this.GetLoadPartyPlayers(_cow, GameFlow.CombatType.Fight));
		base.RPCAllSelf("PartyEnterHex", new object[]
		{
			array
		});
	}

	
	public void OnLoadPartyAndLaunch(CharacterOverworld _cow)
	{
		// The count is set before the broadcast so acknowledgements arriving early still count
		// down. With 3 unique clients it starts at 3, the initiator's own Acknowledge makes it 2,
		// and two remote calls bring it to 0.
		this.m_LandAck = uiStartGame.Instance.m_UniqueClients.Count;
		base.RPCAllSelf("AirShipLaunchRPC", new object[]
		{
			true,
			_cow.m_FTKPlayerID,
			true,
			null
		});
	}

	
	public override List<FTKPlayerID> GetLoadPartyPlayers(CharacterOverworld _source, GameFlow.CombatType _combatType = GameFlow.CombatType.Fight)
	{
		List<FTKPlayerID> list = new List<FTKPlayerID>();
		// In the air only hexes within radius 1 are searched; on land the game's party enter
		// radius is used.
		if (this.m_State == MiniHexAirShip.State.InAir)
		{
			list.AddRange(GameLogic.Instance.GetActivePlayersInAreaInAir(this.m_HexLand, 1));
			// Only the other players are returned; removing an id that is not in the list changes
			// nothing.
			list.Remove(_source.m_FTKPlayerID);
		}
		else
		{
			list.AddRange(GameLogic.Instance.GetActivePlayersInAreaOnLand(this.m_HexLand, GameFlow.Instance.m_PartyEnterRadius));
			list.Remove(_source.m_FTKPlayerID);
		}
		return list;
	}

	
	public override void OnPlayerEnter(CharacterOverworld _cow)
	{
		base.OnPlayerEnter(_cow);
		// Guards against adding a player twice when enter events repeat.
		if (!this.m_CarryingPlayers.Contains(_cow))
		{
			this.m_CarryingPlayers.Add(_cow);
		}
	}

	
	public override void OnPlayerExit(CharacterOverworld _cow)
	{
		base.OnPlayerExit(_cow);
		this.m_CarryingPlayers.Remove(_cow);
	}

	
	public void OnLaunch(CharacterOverworld _cow)
	{
		this.m_LandAck = uiStartGame.Instance.m_UniqueClients.Count;
		base.RPCAllSelf("AirShipLaunchRPC", new object[]
		{
			true,
			_cow.m_FTKPlayerID,
			false,
			null
		});
	}

	
	[PunRPC]
	public void Acknowledge()
	{
		this.m_LandAck--;
	}

	
	public void OnLand(CharacterOverworld _cow)
	{
		this.m_LandAck = uiStartGame.Instance.m_UniqueClients.Count;
		base.RPCAllSelf("AirShipLaunchRPC", new object[]
		{
			false,
			_cow.m_FTKPlayerID,
			false,
			null
		});
	}

	
	public bool CheckLoadPartyButton(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		return this.m_State == MiniHexAirShip.State.Landed && this.GetLoadPartyPlayers(_cow, GameFlow.CombatType.Fight).Count != 0;
	}

	
	public bool CheckLoadAndLaunchButton(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		// Other players must be nearby, and the ship must either be able to launch (landed, with
		// no air POI on its hex) or already be in the air, where the RPC does an air pickup.
		return this.GetLoadPartyPlayers(_cow, GameFlow.CombatType.Fight).Count != 0 && ((this.m_State == MiniHexAirShip.State.Landed && this.m_HexLand.m_AirPOI == null) || this.m_State == MiniHexAirShip.State.InAir);
	}

	
	public bool CheckLaunchButton(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		return this.m_State == MiniHexAirShip.State.Landed && this.m_HexLand.m_AirPOI == null;
	}

	
	public bool CheckLandButton(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		// Landing needs a hex of type Land with no ground POI.
		return this.m_State == MiniHexAirShip.State.InAir && this.m_HexLand.m_POI == null && this.m_HexLand.m_Type == HexLand.Type.Land;
	}

	
	[PunRPC]
	public void AirShipLaunchRPC(bool _isLaunch, FTKPlayerID _fid, bool _pickupOthers, HexLandID _resuceAirShipTarget)
	{
		// Boarding runs before the launch or land branch on every client, using the initiator's
		// neighbours.
		if (_pickupOthers)
		{
			CharacterOverworld characterOverworldByFID = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
			FTKPlayerID[] array = FTKUtil.ListToArray<FTKPlayerID>(this.GetLoadPartyPlayers(characterOverworldByFID, GameFlow.CombatType.Fight));
			this.PartyEnterHex(array);
		}
		if (_isLaunch)
		{
			// Only a landed ship animates upward. A ship that is InAir or Between skips the
			// animation and runs just the acknowledgement handshake in AirPickupCR.
			if (this.m_State == MiniHexAirShip.State.Landed)
			{
				this.m_State = MiniHexAirShip.State.Between;
				if (_fid.IsLocal())
				{
					uiLocationMenuDisplay.Instance.StartShutdown("Launched");
				}
				base.StartCoroutine(this.LaunchCR(_fid));
			}
			else
			{
				if (_fid.IsLocal())
				{
					uiLocationMenuDisplay.Instance.StartShutdown("Launched");
				}
				base.StartCoroutine(this.AirPickupCR(_fid));
			}
		}
		else
		{
			// Landing always passes through Between, whatever the current state.
			this.m_State = MiniHexAirShip.State.Between;
			// A rescue target moves the ship to that hex before landing. If the lookup or PlaceAt
			// throws, the ship lands where it is.
			if (_resuceAirShipTarget != null)
			{
				Debug.Log("Attempting rescue");
				try
				{
					HexLand hexLand = FTKHex.Instance.GetHexLand(_resuceAirShipTarget);
					this.PlaceAt(hexLand.m_ParentIndex, hexLand.m_Index, false, false);
					Debug.Log("Performing Air Ship rescue");
					base.StartCoroutine(this.LandCR(_fid));
				}
				catch
				{
					Debug.LogError("Air Ship rescue failed");
					if (_fid.IsLocal())
					{
						uiLocationMenuDisplay.Instance.StartShutdown("Landed");
					}
					base.StartCoroutine(this.LandCR(_fid));
				}
			}
			else
			{
				if (_fid.IsLocal())
				{
					uiLocationMenuDisplay.Instance.StartShutdown("Landed");
				}
				base.StartCoroutine(this.LandCR(_fid));
			}
		}
		// Runs on every client for every call, landing and rescue included.
		StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(GridEditor.FTK_achievement.ID.ACH_FLY_BALLOON, true);
	}

	
	private IEnumerator AirPickupCR(FTKPlayerID _initator)
	{
		// Waits for the end of the frame before acknowledging.
		yield return new WaitForEndOfFrame();
		if (_initator.IsLocal())
		{
			this.Acknowledge();
			while (this.m_LandAck > 0)
			{
				yield return null;
			}
		}
		else
		{
			this.RPC_Client("Acknowledge", _initator, null);
		}
		yield break;
	}

	
	private IEnumerator LaunchCR(FTKPlayerID _initator)
	{
		this.m_Animator.SetTrigger("takeoff");

		float stopTime = Time.time + VisualParams.Instance.m_AirShipLaunchTime;

		Vector3 pos = this.m_AttachedObject.transform.localPosition;

		AudioManager.Instance.AudioEvent("Play_sfx_airship_lift", null);

		// Avatars of players aboard are hidden for the flight.
		foreach (CharacterOverworld item in this.m_CarryingPlayers)
		{
			item.m_Avatar.SetVisible(false);
		}
		while (Time.time < stopTime)
		{
			// Progress runs from 0 to 1 over the launch time. With a 2 s launch and 0.5 s left,
			// alpha = 1 - 0.25 = 0.75 and y = curve(0.75) times the flight height.
			float alpha = Mathf.Clamp01(1f - (stopTime - Time.time) / VisualParams.Instance.m_AirShipLaunchTime);
			float y = VisualParams.Instance.m_AirShipLaunchCurve.Evaluate(alpha) * VisualParams.Instance.m_AirShipHeight;
			pos = new Vector3(pos.x, y, pos.z);
			this.m_AttachedObject.transform.localPosition = pos;
			yield return null;
		}
		// The loop can exit a frame short, so the final height is set exactly before Launch and
		// the state change.
		this.m_AttachedObject.transform.localPosition = new Vector3(pos.x, VisualParams.Instance.m_AirShipHeight, pos.z);
		this.Launch();
		this.m_State = MiniHexAirShip.State.InAir;
		this.m_Animator.SetTrigger("idle");
		if (_initator.IsLocal())
		{
			this.Acknowledge();
			while (this.m_LandAck > 0)
			{
				yield return null;
			}
		}
		else
		{
			this.RPC_Client("Acknowledge", _initator, null);
		}
		yield break;
	}

	
	private IEnumerator LandCR(FTKPlayerID _initator)
	{
		this.m_Animator.SetTrigger("land");
		// Landing uses the same duration as launching but its own curve; the final y is forced to
		// 0.
		float stopTime = Time.time + VisualParams.Instance.m_AirShipLaunchTime;
		Vector3 pos = this.m_AttachedObject.transform.localPosition;
		AudioManager.Instance.AudioEvent("Play_sfx_airship_land", null);
		while (Time.time < stopTime)
		{
			float alpha = Mathf.Clamp01(1f - (stopTime - Time.time) / VisualParams.Instance.m_AirShipLaunchTime);
			float y = VisualParams.Instance.m_AirShipLandCurve.Evaluate(alpha) * VisualParams.Instance.m_AirShipHeight;
			pos = new Vector3(pos.x, y, pos.z);
			this.m_AttachedObject.transform.localPosition = pos;
			yield return null;
		}
		this.m_AttachedObject.transform.localPosition = new Vector3(pos.x, 0f, pos.z);
		this.Land();
		this.m_State = MiniHexAirShip.State.Landed;
		this.m_Animator.SetTrigger("groundIdle");
		if (_initator.IsLocal())
		{
			this.Acknowledge();
			while (this.m_LandAck > 0)
			{
				yield return null;
			}
		}
		else
		{
			this.RPC_Client("Acknowledge", _initator, null);
		}
		yield break;
	}

	
	/// <summary>
	/// Lands at once: no animation, no RPC and no acknowledgement count.
	/// </summary>
	public void ForceLand()
	{
		Vector3 localPosition = this.m_AttachedObject.transform.localPosition;
		this.m_AttachedObject.transform.localPosition = new Vector3(localPosition.x, 0f, localPosition.z);
		this.m_State = MiniHexAirShip.State.Landed;
		this.Land();
	}

	
	public override bool IsScaleDownPlayer()
	{
		return true;
	}

	
	public override bool IsOnLand()
	{
		return this.m_State == MiniHexAirShip.State.Landed;
	}

	
	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);
		string name = _entry.m_MethodInfo.Name;
		if (name != null)
		{
			// When peeking, the four flight and boarding actions are shown but disabled.
			if (name == "OnLoadParty" || name == "OnLoadPartyAndLaunch" || name == "OnLaunch" || name == "OnLand")
			{
				if (_isPeep)
				{
					_entry.DisableButton();
				}
			}
		}
	}

	
	public override void OnShowLocationMenu(CharacterOverworld _cow)
	{
		if (this.m_State == MiniHexAirShip.State.Landed)
		{
			this.DrawInRange(true, false, false);
		}
	}

	
	public override bool ShowInRange()
	{
		return this.m_State == MiniHexAirShip.State.Landed;
	}

	
	public override void GetPickupRange(List<HexLand> _list)
	{
		// In the air, the pickup range is only the hexes within 1 that have an air POI. On land,
		// it is every hex within the party enter radius.
		if (this.m_State == MiniHexAirShip.State.InAir)
		{
			List<HexLand> list = new List<HexLand>();
			this.m_HexLand.GetRange(1, HexLand.SelectType.All, list);
			foreach (HexLand hexLand in list)
			{
				if (hexLand.m_AirPOI != null)
				{
					_list.Add(hexLand);
				}
			}
		}
		else
		{
			this.m_HexLand.GetRange(GameFlow.Instance.m_PartyEnterRadius, HexLand.SelectType.All, _list);
		}
	}

	
	protected override bool _poiNeedsRescue()
	{
		// A rescue is needed when the ship has no hex, or when it is in the air with no air dock
		// beside it and nobody aboard.
		return this.m_HexLand == null || (this.m_State == MiniHexAirShip.State.InAir && !this.m_HexLand.IsNeighborAirDock() && this.m_CarryingPlayers.Count == 0);
	}

	
	protected override HexLand _getRescueHexTarget()
	{
		// A two-pass search with a limit of 25. The first pass looks for a hex with players,
		// starting from the current hex or the attempted one. If none is found, the second pass
		// starts from the current hex and looks for a valid rescue target.
		HexLand.Locator locator = new HexLand.Locator(this.m_HexLand == null ? this._attemptedHexLand : this.m_HexLand, this._hasPlayer, 25);
		locator.Locate(true);
		HexLand hexLand = locator.GetValid();
		if (hexLand == null)
		{
			hexLand = this.m_HexLand;
		}
		HexLand.Locator locator2 = new HexLand.Locator(hexLand, this._validateHexRescueTarget, 25);
		locator2.Locate(true);
		return locator2.GetValid();
	}

	
	private bool _hasPlayer(HexLand pHexLand, HexLand.Locator pLocator)
	{
		return pHexLand.m_PlayersInHex.Count > 0;
	}

	
	protected override void _performPoiRescue(bool _broadcast)
	{
		HexLand hexLand = this._getRescueHexTarget();
		if (hexLand != null)
		{
			// The landing runs here first; the broadcast below reaches only the other clients, so
			// each client runs it once.
			FTKPlayerID initiator = new FTKPlayerID(-99, -99);
			this.AirShipLaunchRPC(false, initiator, false, hexLand.GetHexLandID());
			if (_broadcast)
			{
				base.RPCAllButSelf("AirShipLaunchRPC", new object[]
				{
					false,
					initiator,
					false,
					hexLand.GetHexLandID()
				});
				return;
			}
		}
		else
		{
			Debug.Log("NOPE");
		}
	}

	
	/// <summary>
	/// Color is slot 3, State follows as 4 (the slot Awake2 reads), and COUNT is 5.
	/// </summary>
	public enum InstantiationDataAirShip
	{
		
		Color = 3,
		
		State,
		
		COUNT
	}

	
	public enum State
	{
		
		Landed,
		
		Between,
		
		InAir
	}
}

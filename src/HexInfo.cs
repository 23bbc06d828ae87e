/*
 * Builds one board hex and its land tiles, cloud cover and weather effects, and keeps their shared
 * state with the FTKHex singleton. Awake registers the hex: a border hex only joins the border
 * set, while any other hex reads its reveal arrays and realm/stage key from Photon instantiation
 * data and creates one HexLand per master position through HexLandResolve. PostAwake must run
 * before CollectClouds, because it creates the cloud object that CollectClouds needs before it
 * applies the stored start state and clears it. The Get...Array methods write cloud and tile state
 * back out in the same index formats that CollectClouds reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GridEditor;

public class HexInfo : FTKNetworkNonMC
{
	/// <summary>
	/// Slots in the PhotonView instantiation data; numbering starts at 1, so slot 0 is left to
	/// other data, and Awake checks the array length before reading DarkClouds.
	/// </summary>
	public enum InstantiationDataHexInfo
	{
		RevealHL = 1,
		RevealClouds,
		RealmStageID,
		DarkClouds,
		
		COUNT
	};
	
	public enum MiniHexState
	{
		Normal,
		Poison,
	}

	/// <summary>
	/// Border hexes skip the instantiation data and tile creation and are only registered as border
	/// hexes.
	/// </summary>
	public bool m_IsBorder = false;
	
	/// <summary>
	/// Awake sizes this to the master position count and HexLandResolve fills it, with the town
	/// tile, when there is one, in the last slot.
	/// </summary>
	public HexLand[] m_HexLands = new HexLand[0];
	public int m_Index;
	public int m_StageIndex = -1;
	public MiniHexState[] m_MiniHexStates;

	public FTK_realm.ID m_Realm;
	public bool m_RotateOn;
	public bool m_RotateLimit = false;
	public bool m_IsSmallIsland = false;
	public FTK_townStats.ID m_TownID = FTK_townStats.ID.None;
	
	public HexInfo[] m_Neighbors = new HexInfo[6];
	
	[HideInInspector]	public string m_RealmTypeValue;
	[HideInInspector]	public int m_NeighborCount;
	[HideInInspector]	public HexLand m_TownHexLand;
	[HideInInspector]	public List<HexLand> m_WaterRealmLandHexes;

	#region Cached Prefab Elements
	HexVector3Array m_TargetArray = null;
	private GameObject m_Clouds = null;
	private GameObject m_Rain = null;
	private GameObject m_ChaosRain = null;
	private GameObject m_PlanetaryRain = null;
	private GameObject m_Storm = null;
	private GameObject m_AmbientWeatherParticles = null;
	#endregion

	/// <summary>
	/// These are read from instantiation data in Awake, applied once by CollectClouds and then set
	/// back to null.
	/// </summary>
	[System.NonSerialized] public int[] m_StartRevealClouds = null;
	[System.NonSerialized] public int[] m_StartDarkClouds = null;
	[System.NonSerialized] public int[] m_StartRevealHL = null;
	
	[System.NonSerialized]	public HexLand m_SpecialHexLand;

	public static int m_RenderCount;
	public static int m_HICount;

	/// <summary>
	/// Clouds spawn 3.25 units above the hex position, and BigCloud gets this point as its start
	/// position.
	/// </summary>
	static Vector3 cloudOffset_pos = new Vector3( 0.0f, 3.25f, 0.0f );
	
	protected override void Awake()
	{
		base.Awake();
		
		if( m_IsBorder )
		{
			FTKHex.Instance.AddBorderHexInfo( this );
		}else
		{
			// Any of these optional slots may be null, so each array is cast only when present.
			object wData = m_PhotonView.instantiationData[(int)InstantiationDataHexInfo.RevealHL];
			if( wData != null )
				m_StartRevealHL = (int[])wData;
			
			wData = m_PhotonView.instantiationData[(int)InstantiationDataHexInfo.RevealClouds];
			if( wData != null )
				m_StartRevealClouds = (int[])wData;
			
			wData = m_PhotonView.instantiationData[(int)InstantiationDataHexInfo.RealmStageID];
			// The realm/stage key splits into a realm name at [0] and a stage index at [1];
			// int.Parse throws if the second part is not a number.
			string[] wSplitKey = PreGenHexInfo.SplitRealmStageKey( (string)wData );
			m_Realm = FTK_realm.GetEnum( wSplitKey[0] );
			m_StageIndex = int.Parse( wSplitKey[1] );

			// Shorter data arrays have no DarkClouds slot, so the read is guarded by the length.
			if( m_PhotonView.instantiationData.Length > (int)InstantiationDataHexInfo.DarkClouds )
			{
				wData = m_PhotonView.instantiationData[(int)InstantiationDataHexInfo.DarkClouds];
				if( wData != null )
					m_StartDarkClouds = (int[])wData;
			}
			
			
			FTKHex.Instance.AddHexInfo( this );
			
			// The array must be allocated before HexLandResolve, which writes into it by index.
			m_HexLands = new HexLand[ FTKHex.Instance.m_HexMasterPos.Length ];
			
			m_RealmTypeValue = m_Realm.ToString();

			FTKHex.Instance.RegisterHexInfo( this );

			HexLandResolve(GetComponent<HexVector3Array>());
		}
	}

	/// <summary>
	/// Classifies each master position against the target array's points: a point with the same x/z
	/// and negative y makes a Sea tile, a non-negative y makes a Land tile, and no match leaves the
	/// tile Blocked. For example, position (1,0,2) and point (1.0005,-0.2,2) match within 0.001, so
	/// the tile becomes Sea. Each tile is also added to FTKHex's global land, water or non-walkable
	/// lists. If the target array is null, no per-position tiles are created.
	/// </summary>
	public void HexLandResolve(HexVector3Array _hexVectory3Array)
	{
		GameObject hexlandPrefab = Resources.Load("MMland") as GameObject;

		m_TargetArray = _hexVectory3Array;
		
		int wIndex = 0;
		foreach( Vector3 wPos in FTKHex.Instance.m_HexMasterPos )
		{
			if( m_TargetArray )
			{
				// When the hex has a town, the position equal to the town position is skipped and
				// later filled by the separate town tile.
				if( wPos != m_TargetArray.m_mmTown_pos || m_TownID == FTK_townStats.ID.None )
				{
					// Master positions are scaled by 0.8333, and after parenting the same value is
					// set again as the local position, since Instantiate treated it as a world
					// position.
					GameObject wHexLand = GameObject.Instantiate( hexlandPrefab, wPos * 0.8333f, Quaternion.identity ) as GameObject;
					
					wHexLand.transform.parent = this.transform;
					wHexLand.transform.localScale = Vector3.one;
					wHexLand.transform.localPosition = wPos * 0.8333f;
					
					wHexLand.gameObject.name = "MMland";
					
					HexLand wHexLandComponent = wHexLand.GetComponent<HexLand>();
					m_HexLands[wIndex] = wHexLandComponent;
					
					wHexLandComponent.m_ParentIndex = m_Index;
					// wIndex grows only for created tiles, so indices stay contiguous when the
					// town position is skipped.
					wHexLandComponent.m_Index = wIndex++;
					
					// This match uses x and z only, unlike the full-vector test above.
					if( wPos.x == m_TargetArray.m_mmTown_pos.x && wPos.z == m_TargetArray.m_mmTown_pos.z )
					{
						m_SpecialHexLand = wHexLandComponent;
					}
					
					// This is the default, used when no target point lies at this x/z.
					wHexLandComponent.m_Type = HexLand.Type.Blocked;
					
					Vector2 wMMPos = new Vector2( wPos.x, wPos.z );
					foreach( Vector3 wWPos in m_TargetArray.m_mmHexArrayVector3 )
					{
						Vector2 wTPos = new Vector2( wWPos.x, wWPos.z );
						
						// Points are compared on x and z only, with the 0.001 tolerance passed to
						// AlmostEquals, because y carries the sea or land sign.
						if( wTPos.AlmostEquals( wMMPos, 0.001f ) )
						{
							if( wWPos.y < 0.0f )
							{
								wHexLandComponent.m_Type = HexLand.Type.Sea;
								FTKHex.Instance.m_AllWaterHexes.Add( wHexLandComponent );
							}else
							{
								wHexLandComponent.m_Type = HexLand.Type.Land;
								FTKHex.Instance.m_AllLandHexes.Add( wHexLandComponent );
								
								if( m_Realm == FTK_realm.ID.WaterRealm )
								{
									if( m_WaterRealmLandHexes == null )
									{
										m_WaterRealmLandHexes = new List<HexLand>();
									}
									m_WaterRealmLandHexes.Add( wHexLandComponent );
								}
							}
							
							// The first matching point decides the type.
							break;
						}
					}
					
					if( wHexLandComponent.CanTravel() == false )
					{
						FTKHex.Instance.m_AllNonWalkableHexes.Add( wHexLandComponent );
					}
					
					// Initialize runs after the type is final, so it sees Sea, Land or Blocked.
					wHexLandComponent.Initialize(this);
				}
			}
		}
		
		// The town tile is placed at the town position moved into world space, takes the next
		// index after the regular tiles and goes into the last slot of m_HexLands; this step
		// relies on m_TargetArray having been set.
		if ( m_TownID != FTK_townStats.ID.None )
			{
				Vector3 wTownPos = this.transform.TransformPoint( m_TargetArray.m_mmTown_pos * 0.8333f );

					{
						GameObject wHexLand = GameObject.Instantiate( hexlandPrefab, wTownPos , Quaternion.identity ) as GameObject;
								m_TownHexLand = wHexLand.GetComponent< HexLand >();
								FTKHex.Instance.m_AllLandHexes.Add( m_TownHexLand );	
								m_TownHexLand.transform.parent = this.transform;
								m_TownHexLand.transform.localScale = Vector3.one;
								m_TownHexLand.m_Index = wIndex;

								m_TownHexLand.m_ParentIndex = m_Index;
								m_TownHexLand.Initialize(this);
								m_HexLands[m_HexLands.Length - 1] = m_TownHexLand;
					}
			}
	}

	/// <summary>
	/// Spawns the cloud object and the per-hex weather effects, then moves the hex under the hex
	/// board. Rain and storm exist only when the realm has a prefab for them, and chaos or
	/// planetary rain only when the game mode enables it. All of these start inactive, while
	/// ambient snow starts active.
	/// </summary>
	public void PostAwake()
	{
		Vector3 wCloudPos = this.transform.position;
		wCloudPos += cloudOffset_pos;
		m_Clouds = GameObject.Instantiate( FTKHex.Instance.m_Clouds, wCloudPos, this.transform.rotation ) as GameObject;
		m_Clouds.transform.parent = this.transform;
		
		BigCloud wBigCloud = m_Clouds.GetComponent<BigCloud>();
		wBigCloud.m_StartPos = wCloudPos;
		
		GameObject wRainPrefab = FTKHex.Instance.GetRainPrefab( this.m_Realm );
		if( wRainPrefab )
		{
			m_Rain = GameObject.Instantiate( wRainPrefab, this.transform.position, Quaternion.identity ) as GameObject;
			m_Rain.transform.parent = this.transform;
			m_Rain.SetActive(false);
		}
		
		if (GameFlow.Instance.GameHasChaos == true)
		{
			m_ChaosRain = GameObject.Instantiate(FTKHex.Instance.m_ChaosRainFX, this.transform.position, Quaternion.identity) as GameObject;
			m_ChaosRain.transform.parent = this.transform;
			m_ChaosRain.SetActive(false);
		}
		
		if (GameFlow.Instance.GameHasPlanetary == true)
		{
			m_PlanetaryRain = GameObject.Instantiate(FTKHex.Instance.m_PlanetaryRainFX, this.transform.position, Quaternion.identity) as GameObject;
			m_PlanetaryRain.transform.parent = this.transform;
			m_PlanetaryRain.SetActive(false);
		}
		
		GameObject wStormPrefab = FTKHex.Instance.GetStormPrefab( this.m_Realm );
		if( wStormPrefab )
		{
			m_Storm = GameObject.Instantiate( wStormPrefab, this.transform.position, Quaternion.identity ) as GameObject;
			m_Storm.transform.parent = this.transform;
			m_Storm.SetActive(false);
		}
		
		// Ambient snow is added when either the game definition or this realm uses snow rain, but
		// never for a hex whose realm is None.
		if( m_Realm != FTK_realm.ID.None && (GameLogic.Instance.GetGameDef().m_RainType ==  WeatherManager.RainType.Snow || FTK_realmDB.Get(m_Realm).m_RainType == WeatherManager.RainType.Snow) )
		{
			m_AmbientWeatherParticles = GameObject.Instantiate( FTKHex.Instance.m_AmbientSnowFX, this.transform.position, Quaternion.identity ) as GameObject;
			m_AmbientWeatherParticles.transform.parent  = this.transform;
		}
		
		// clean up any lights that might be present
		Light[] wLights = this.GetComponentsInChildren<Light>( true );
		// GetComponentsInChildren is called with true, so lights on inactive children are changed
		// as well.
		foreach( Light wLight in wLights )
		{
			wLight.bounceIntensity = 0.0f;
			wLight.shadows = LightShadows.None;
		}
		
		// The hex is reparented only after every effect has been spawned under it.
		this.transform.parent = FTKHex.Instance.m_HexBoard.transform;
	}
	
	/// <summary>
	/// Each tile sphere-casts 20 units upward on the Clouds layer with the configured radius and
	/// links every MiniCloud it hits in both directions, with no duplicates. The stored start
	/// indices then refer to the GetComponentsInChildren order, which must match the order
	/// GetCloudRevealArray and GetDarkCloudArray wrote them in.
	/// </summary>
	public void CollectClouds()
	{
		// Fill in HexLand Clouds
		foreach( HexLand wHexLand in m_HexLands )
		{
			if( wHexLand == null )	continue;
			
			wHexLand.m_Clouds = new List<MiniCloud>();
			
			RaycastHit[] wHitResult = Physics.SphereCastAll( wHexLand.transform.position, GameLogic.Instance.m_HexLandCloudRadius, Vector3.up, 20, 1 << LayerMask.NameToLayer( "Clouds" ) );
			foreach( RaycastHit wHit in wHitResult )
			{
				MiniCloud wMiniCloud = wHit.collider.GetComponent<MiniCloud>();
				
				if( !wHexLand.m_Clouds.Contains( wMiniCloud ) )
				{
					wHexLand.m_Clouds.Add( wMiniCloud );
				}
				
				if( wMiniCloud.m_RelatedHL == null )	wMiniCloud.m_RelatedHL = new List<HexLand>();
				if( !wMiniCloud.m_RelatedHL.Contains( wHexLand ) )
				{
					wMiniCloud.m_RelatedHL.Add( wHexLand );
				}
			}
		}
		
		if( m_Clouds != null )
		{
			MiniCloud[] wMiniClouds = m_Clouds.GetComponentsInChildren<MiniCloud>(true);
			if( m_StartRevealClouds != null )
			{
				for( int i = 0; i < m_StartRevealClouds.Length; ++i )
				{
					wMiniClouds[m_StartRevealClouds[i]].Reveal();
				}
			}
			m_StartRevealClouds = null;
			
			if( m_StartDarkClouds != null )
			{
				for( int i = 0; i < m_StartDarkClouds.Length; ++i )
				{
					wMiniClouds[m_StartDarkClouds[i]].SetDarkCloud();
				}
			}
			m_StartDarkClouds = null;
			
			if( m_StartRevealHL != null )
			{
				int wHLCounter = 0;
				foreach( HexLand wHexLand in m_HexLands )
				{
					// In the tile code, 0 means hidden, 1 means revealed and 2 means revealed and
					// discovered, the same codes GetHexLandRevealArray writes.
					wHexLand.m_IsRevealed = m_StartRevealHL[wHLCounter] > 0;
					wHexLand.m_IsDiscovered = m_StartRevealHL[wHLCounter++] == 2;
				}
			}
			m_StartRevealHL = null;
		}
	}
	
	/// <summary>
	/// Makes two passes, one to count and one to fill, and returns the child indices of clouds that
	/// are not up, or null if there are none. For example, clouds [up, down, up, down] give {1,3}.
	/// It needs m_Clouds to have been created by PostAwake.
	/// </summary>
	public int[] GetCloudRevealArray()
	{
		MiniCloud[] wMiniClouds = m_Clouds.GetComponentsInChildren<MiniCloud>(true);
		
		int wNonUpCloudCount = 0;
		foreach( MiniCloud wMiniCloud in wMiniClouds )
		{
			if( wMiniCloud.m_IsUp == false )	++wNonUpCloudCount;
		}
		
		if( wNonUpCloudCount == 0 )
			return null;
		
		int[] wStartRevealClouds = new int[wNonUpCloudCount];
		
		int wMiniCloudCounter = 0;
		int wRevealCloudCounter = 0;
		foreach( MiniCloud wMiniCloud in wMiniClouds )
		{
			if( wMiniCloud.m_IsUp == false )
			{
				wStartRevealClouds[wRevealCloudCounter++] = wMiniCloudCounter;
			}
			++wMiniCloudCounter;
		}
		
		return wStartRevealClouds;
	}
	
	/// <summary>
	/// Uses the same two-pass pattern for dark clouds, returning null when there are none.
	/// </summary>
	public int[] GetDarkCloudArray()
	{
		MiniCloud[] wMiniClouds = m_Clouds.GetComponentsInChildren<MiniCloud>(true);
		
		int wDarkCloudCount = 0;
		foreach( MiniCloud wMiniCloud in wMiniClouds )
		{
			if( wMiniCloud.m_IsDarkCloud ) ++wDarkCloudCount;
		}
		
		if( wDarkCloudCount == 0 )
			return null;
		
		int[] wStartRevealedClouds = new int[wDarkCloudCount];
		
		int wMiniCloudCounter = 0;
		int wRevealCloudCounter = 0;
		foreach( MiniCloud wMiniCloud in wMiniClouds )
		{
			if( wMiniCloud.m_IsDarkCloud )
			{
				wStartRevealedClouds[wRevealCloudCounter++] = wMiniCloudCounter;
			}
			++wMiniCloudCounter;
		}
		return wStartRevealedClouds;
	}
	
	/// <summary>
	/// A null tile is skipped without moving the counter, so the states keep the order of the
	/// non-null tiles and any unused trailing slots stay 0.
	/// </summary>
	public int[] GetHexLandRevealArray()
	{
		int[] wStartRevealHL = new int[m_HexLands.Length];
		int wHLCounter = 0;
		
		foreach( HexLand wHexLand in m_HexLands )
		{
			int wState = 0;	// Normal state
			
			if( wHexLand == null )	continue;
			
			if( wHexLand.m_IsRevealed )
			{
				if( wHexLand.m_IsDiscovered )
				{
					wState = 2;	// Explored state
				}else
				{
					wState = 1;	// Revealed state
				}
			}
			
			wStartRevealHL[wHLCounter++] = wState;
		}
		 return wStartRevealHL;
	}
	
	/// <summary>
	/// The spawned town gets, as instantiation data, the deserializing flag, the tile's parent and
	/// own index and the town ID, and then an RPC to everyone, including the caller, passes it the
	/// saved state. This needs m_TownHexLand, which exists only when m_TownID is not None.
	/// </summary>
	public MiniHexTown CreateTown( bool _isDeserializing, string _deserializeData )
	{
		GameObject wObjTown = PhotonNetwork.InstantiateSceneObject( "MMtown", m_TownHexLand.transform.position, Quaternion.identity, 0, new object[]{ _isDeserializing, m_TownHexLand.m_ParentIndex, m_TownHexLand.m_Index, m_TownID } );
		wObjTown.GetComponent<MiniHexInfo>().RPCAllSelf( "StateDataDeserialize", new object[]{ _deserializeData, true } );
		
		return wObjTown.GetComponent<MiniHexTown>();
	}
	
	/// <summary>
	/// OnWillRenderObject sets this to 1 and Update lowers it by the frame time, so tiles are drawn
	/// only for about one second after the hex was last rendered.
	/// </summary>
	float m_Visible = 0.0f;
	void Update()
	{
		try
		{
			m_Visible -= Time.deltaTime;
			if( m_Visible > 0.0f )
			{
				Mesh wMesh = FTKHex.Instance.m_HexLandMesh;
				Material wMat = FTKHex.Instance.m_HexLandMaterial;
				int wLayer = LayerMask.NameToLayer("MMland");
				foreach( HexLand wHexLand in m_HexLands )
				{
					// Only travelable, non-water tiles are drawn, each with the discovered or
					// hidden property block.
					if( wHexLand.CanTravel() && !wHexLand.IsWater() )
					{
						MaterialPropertyBlock wMatPBlock;
						if( wHexLand.m_IsDiscovered ) wMatPBlock = FTKHex.gIdleMaterial;
						else wMatPBlock = FTKHex.gIdleHiddenMaterial;
						
						Graphics.DrawMesh( wMesh, wHexLand.transform.position, Quaternion.identity, wMat, wLayer, null, 0, wMatPBlock );
					}
				}
			}
		}catch{}

	}
	/// <summary>
	/// Water realms are counted together under WaterRealm, and the hex's distance from the camera
	/// look-at point is added to that realm's audio list; any exception in here is swallowed.
	/// </summary>
	void OnWillRenderObject()
	{
		try
		{
			m_Visible = 1.0f;
			if( !m_IsBorder )
			{
				Vector3 wDistVect = (this.transform.position - OverworldCamera.Instance.m_RtsCamera.LookAt);
				FTK_realm.ID wRealmID = this.m_Realm;
				if(FTK_realmDB.Get(wRealmID).m_IsWater)
					wRealmID = FTK_realm.ID.WaterRealm;
				AudioManager.Instance.m_RealmHexDist[wRealmID].Add( wDistVect.magnitude );
			}
		}catch{}
	}
			
	/// <summary>
	/// Turning rain on shows it and fades out ambient particles, and turning it off fades the rain
	/// and shows ambient particles again; nothing happens if the realm has no rain.
	/// </summary>
	public void EnableRain( bool _enable )
	{
		if( m_Rain )
		{
			if(_enable)
			{
				m_Rain.SetActive(true);
				if( m_AmbientWeatherParticles )
				{
					StartCoroutine(this.SlowTurnOffParticlesSequence(m_AmbientWeatherParticles) );
				}
			}else
			{
				StartCoroutine(this.SlowTurnOffParticlesSequence(m_Rain) );
				if( m_AmbientWeatherParticles )
				{
					m_AmbientWeatherParticles.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Follows the same pattern as EnableRain; the chaos rain exists only in games with chaos.
	/// </summary>
	public void EnableChaosRain(bool _enable)
	{
		if (this.m_ChaosRain)
		{
			if (_enable)
			{
				this.m_ChaosRain.SetActive(true);
				if( this.m_AmbientWeatherParticles )
				{
					StartCoroutine(this.SlowTurnOffParticlesSequence(this.m_AmbientWeatherParticles) );
				}
			}
			else
			{
				StartCoroutine(this.SlowTurnOffParticlesSequence(m_ChaosRain) );
				if( m_AmbientWeatherParticles )
				{
					m_AmbientWeatherParticles.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Follows the same pattern as EnableRain; the planetary rain exists only in games with
	/// planetary mode.
	/// </summary>
	public void EnablePlanetaryRain(bool _enable)
	{
		if (this.m_PlanetaryRain)
		{
			if (_enable)
			{
				this.m_PlanetaryRain.SetActive(true);
				if( this.m_AmbientWeatherParticles )
				{
					StartCoroutine(this.SlowTurnOffParticlesSequence(this.m_AmbientWeatherParticles) );
				}
			}
			else
			{
				StartCoroutine(this.SlowTurnOffParticlesSequence(m_PlanetaryRain) );
				if( m_AmbientWeatherParticles )
				{
					m_AmbientWeatherParticles.SetActive(true);
				}
			}
		}
	}

	public void EnableStorm( bool _enable )
	{
		if( m_Storm )
		{
			if(_enable)
			{
				m_Storm.SetActive(true);
				if( m_AmbientWeatherParticles )
				{
					StartCoroutine(this.SlowTurnOffParticlesSequence(m_AmbientWeatherParticles) );
				}
			}else
			{
				StartCoroutine(this.SlowTurnOffParticlesSequence(m_Storm) );
				if( m_AmbientWeatherParticles )
				{
					m_AmbientWeatherParticles.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Emission stops at once, the live particles get 3 seconds to finish, and emission is turned
	/// back on before the object is deactivated, so the next SetActive(true) emits straight away.
	/// </summary>
	IEnumerator SlowTurnOffParticlesSequence(GameObject _particleParent)
	{	
		ParticleSystem[] particles = _particleParent.GetComponentsInChildren<ParticleSystem>();
		for(int x = 0; x < particles.Length; x++)
		{
			ParticleSystem.EmissionModule	em	= particles[x].emission;
			em.enabled = false;
		}
		yield return new WaitForSeconds(3f);
		
		for(int x = 0; x < particles.Length; x++)
		{
			ParticleSystem.EmissionModule	em	= particles[x].emission;
			em.enabled = true;
		}
		
		_particleParent.gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Reveals every dark cloud, including ones on inactive children.
	/// </summary>
	public void ScaleDownDarkClouds()
	{
		MiniCloud[] wMiniClouds = m_Clouds.GetComponentsInChildren<MiniCloud>(true);
		
		foreach( MiniCloud wMiniCloud in wMiniClouds )
		{
			if( wMiniCloud.m_IsDarkCloud )
			{
				wMiniCloud.Reveal();
			}
		}
	}
	
	bool _checkedWaterSize { get ; set; }
	int _waterBodySize { get ; set; }
	
	/// <summary>
	/// The result is cached on the first call and never recomputed. It is 0 if this hex is in none
	/// of FTKHex's bodies of water, otherwise the size of the first body that contains it.
	/// </summary>
	public int GetWaterBodySize()
	{		
		if( !this._checkedWaterSize )
		{	
			for( int i=0; i<FTKHex.Instance.m_BodiesOfWater.Count; ++i )
			{
				if( FTKHex.Instance.m_BodiesOfWater[ i ].Contains( this ) )
				{
					this._waterBodySize = FTKHex.Instance.m_BodiesOfWater[ i ].Count;
					break;
				}
			}
			this._checkedWaterSize = true;
		}
		return this._waterBodySize;
	}
}

/*
 * Rebuilds a saved hex map over the network in a fixed order: big hexes, then border hexes and a
 * marker, then towns, then mini hexes, then POI map data. After that it flags the map ready and
 * calls the finish callback. Work is cut into batches with frame yields. After a batch, the loader
 * waits until the LoadCRSync ready count reaches the number of unique clients. Mini hexes are sent
 * to the other players as parallel arrays and then resumed locally. The same component also
 * animates dropping quest markers and opens the bug report form once the system dialog has closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using System;

public class SerializeGO : MonoBehaviour
{
	private static SerializeGO gSerializeGO;
	/// <summary>
	/// Searches the scene only while the cached value is null. With no SerializeGO present, it
	/// returns null and searches again on every access.
	/// </summary>
	public static SerializeGO Instance
	{
		get
		{
			if(gSerializeGO == null)
				gSerializeGO = FindObjectOfType<SerializeGO>() as SerializeGO;
			return gSerializeGO;
		}
	}

	/// <summary>
	/// The same key is passed to WaitForClientRPCComplete and used to read m_ClientsReady, so each
	/// sync point waits on one shared counter.
	/// </summary>
	static string LoadCRSync = "LoadCRSync";

	[NonSerialized]
	public bool m_BugFormShowing;

	/// <summary>
	/// Roughly one frame at 30 fps. It is used only after InitializePOIMapData to decide whether a
	/// sync pause is needed.
	/// </summary>
	public float		m_YieldTime							= 0.03333333333f;
	/// <summary>
	/// The number of big hexes or towns created between sync pauses.
	/// </summary>
	public int			m_InstantiateBatch					= 20;
	/// <summary>
	/// Compared against an estimated byte size of the pending mini hex data, not against an object
	/// count.
	/// </summary>
	public int			m_OnlineResumeBatchSize				= 20;
	/// <summary>
	/// The number of mini hexes resumed locally per frame.
	/// </summary>
	public int			m_OnlineResumeBatchSize2			= 10;
	public bool			m_ShowLog							= true;

	public PhotonLagSimulationGui m_LagSim;

	// Use this for initialization
	public void Awake ()
	{
		m_LagSim = GetComponent<PhotonLagSimulationGui>();
		// The lag simulation GUI stays active only in development builds.
		if( m_LagSim && 
		    !FTKVersion.Instance.m_IsDevelopment )
		{
			m_LagSim.enabled = false;			
		}
	}

	public void Deserialize( HexMapSerialize _mapSerialize, Action _onFinished )
	{
		StartCoroutine( LoadCR( _mapSerialize, _onFinished ) );
	}

	/// <summary>
	/// Joins the name without "(Clone)", the realm and the stage index with dots. For example,
	/// "hexA(Clone)" in realm R at stage 2 gives "hexA.R.2". A prefab name that itself contains a
	/// dot would split into extra parts.
	/// </summary>
	public static string GetSerializeKeyForHexInfo( HexInfo _hexInfo )
	{
		string key = string.Concat(	_hexInfo.name.Replace("(Clone)", string.Empty),
		                           ".",
		                           _hexInfo.m_Realm,
		                           ".",
		                           _hexInfo.m_StageIndex );
		return key;
	}

	/// <summary>
	/// Reverses the key above, so element 0 is the prefab name, element 1 the realm and element 2
	/// the stage index.
	/// </summary>
	public static string[] SplitSerializeKeyForHexInfo( string _hexInfoKey)
	{
		return _hexInfoKey.Split( '.' );
	}

	/// <summary>
	/// Only "hexDefaultWater" is replaced, with a randomly chosen ocean prefab name. When no ocean
	/// prefabs exist, or the name is anything else, the name passes through unchanged.
	/// </summary>
	string _formatMegaHexPrefabName( GameDefinition _gameDef, string _prefabName )
	{
		switch( _prefabName )
		{
		case "hexDefaultWater":
			List<HexInfo> oceanHexInfos = _gameDef.GetOceanHexInfoPrefabs();
			if( oceanHexInfos.Count > 0 )
			{
				Debug.Log( "Found 'hexDefaultWater', Replacing with valid prefab.");
				FTKRandom rand = new FTKRandom();
				HexInfo oceanHexInfo = rand.GetRandomElementFromList( oceanHexInfos );
				return oceanHexInfo.name;
			}
			break;
		}
		return _prefabName;
	}


	IEnumerator LoadCR_HexInfo( HexMapSerialize _map )
	{
		float lastTime = Time.realtimeSinceStartup;
		int hexIndex = 0;
		int count = 0;

		if (m_ShowLog)
			Debug.Log("Loading HexInfo");
		GameDefinition gameDef = GameLogic.Instance.GetGameDef();
		// hexIndex walks every parallel array (positions, rotations, reveal flags, dark clouds) in
		// step with the key list, so all of them must be in the same order.
		foreach(string hexInfoKey in _map.m_BigHexArray)
		{
			string[] hexInfoSplitKey = SplitSerializeKeyForHexInfo( hexInfoKey );

			string prefabName = _formatMegaHexPrefabName( gameDef, hexInfoSplitKey[0] );
			FTK_realm.ID realmID = FTK_realm.ID.None;
			int stageIndex = 0;
			// If reading the realm throws, whether because the key part is missing or cannot be
			// parsed, the realm comes from the ocean flag when it is set. Otherwise it is the
			// realm that owns the prefab.
			try{
				realmID = FTK_realm.GetEnum( hexInfoSplitKey[1]);
			}
			catch
			{
				bool isOcean = _map.m_BigHexIsOceanArray != null && _map.m_BigHexIsOceanArray.Length > 0 &&
					_map.m_BigHexIsOceanArray[hexIndex];
				if( isOcean )
				{
					realmID = gameDef.GetOceanRealmID();
				}
				else
				{
					realmID = FTK_realmDB.GetDB().FindWhichRealmHexInfoPrefabBelongsTo( prefabName );
				}
			}
			try{
				// A missing or non-numeric stage falls back to the first stage index of the
				// resolved realm.
				stageIndex = int.Parse( hexInfoSplitKey[2] );
			}
			catch
			{
				stageIndex = gameDef.GetFirstStageIndexOfRealm( realmID );
			}

			Vector3 pos = _map.m_BigHexPosArray[hexIndex];

			object dcParam = null;
			if( _map.m_DarkCloudArray != null )
			{
				dcParam = _map.m_DarkCloudArray[hexIndex];
			}

			// Positional init data for the new hex: the flag, land reveal, cloud reveal, the
			// realm/stage key, and the dark cloud value or null.
			object[] param = new object[5] {
				true,
				_map.m_HexLandRevealArray[hexIndex],
				_map.m_CloudRevealArray[hexIndex],
				PreGenHexInfo.BuildRealmStageKey( realmID, stageIndex ),
				dcParam
			};

			GameObject o = PhotonNetwork.InstantiateSceneObject(
				prefabName,
				pos,
				Quaternion.Euler( 0, _map.m_BigHexRotArray[hexIndex], 0 ),
				0, param );
			o.GetComponent<HexInfo>().PostAwake();
			hexIndex ++;
			count ++;

			// With a batch of 20, the loader pauses after the 20th, 40th and later hexes. A final
			// partial batch ends without a sync pause.
			int batchCount = count % m_InstantiateBatch;
			if( batchCount == 0 )
			{
				yield return null;
				GameLogic.Instance.WaitForClientRPCComplete( LoadCRSync, null );
				while( GameLogic.Instance.m_ClientsReady[LoadCRSync] < uiStartGame.Instance.m_UniqueClients.Count )
				{
					yield return null;
				}
				lastTime = Time.realtimeSinceStartup;
			}
		}
	}


	IEnumerator LoadCR_Town( HexMapSerialize _map )
	{
		if (m_ShowLog)
			Debug.Log("Loading Towns");
		float lastTime = Time.realtimeSinceStartup;
		int townStateIndex = 0;
		int count = 0;
		// State strings are consumed in the order of m_HexInfos that have a town. The saved array
		// must follow that same order.
		foreach(HexInfo hi in FTKHex.Instance.m_HexInfos)
		{
			if( hi.m_TownID != FTK_townStats.ID.None)
			{
				MiniHexTown t = hi.CreateTown( true, _map.m_TownStateDataArray[townStateIndex ++] );
				count ++;
				int batchCount = count % m_InstantiateBatch;
				if( batchCount == 0 )
				{
					yield return null;
					GameLogic.Instance.WaitForClientRPCComplete( LoadCRSync, null );
					while( GameLogic.Instance.m_ClientsReady[LoadCRSync] < uiStartGame.Instance.m_UniqueClients.Count )
					{
						yield return null;
					}
					lastTime = Time.realtimeSinceStartup;
				}
			}
		}
	}

	/// <summary>
	/// Sends one array to every other client, then spins each frame until the ContinueFSM callback
	/// clears waiting. This resumes only after the other clients have handled it.
	/// </summary>
	IEnumerator SendLoadObjectList<T>( GameLogic.ResumeListType _type, T[] _array, bool _createObject = false )
	{
		bool waiting = true;
		Action action = () =>
		{
			waiting = false;
		};

		GameLogic.Instance.RPCAllButSelf( "ResumeObjectList",
		                             _type, _array, _createObject,
		                             new ContinueFSM(
		                             	action,
		                             	ContinueFSM.WaitClients.AllButSelf ) );

		while( waiting )
		{
			yield return null;
		}
	}




	IEnumerator LoadCR_MiniHex( HexMapSerialize _map )
	{
		if (m_ShowLog)
			Debug.Log("Loading MiniHex");

		// Sorts indices so that ordinary mini hexes are sent first, then hazards, then airships.
		List<int> nonAirShipOrHazard = new List<int>();
		List<int> hazards = new List<int>();
		List<int> airships = new List<int>();
		int index = 0;
		foreach( string prefabName in _map.m_MiniHexArray )
		{
			if( prefabName == "MMairship" )
			{
				airships.Add( index ++ );
			}
			else if( prefabName == "MMchaos" ||
			         prefabName == "MMpoison" ||
			         prefabName == "MMcurse" ||
			         prefabName == "MMfire" ||
			         prefabName == "MMvolcano" )
			{
				hazards.Add( index ++ );
			}
			else
				nonAirShipOrHazard.Add( index ++ );
		}

		List<int> miniHexOrder = new List<int>( nonAirShipOrHazard );
		miniHexOrder.AddRange( hazards );
		miniHexOrder.AddRange( airships );

		List<object[]> initParams = new List<object[]>();
		List<string> prefabNames = new List<string>();
		List<int> vids = new List<int>();
		List<string> objectState = new List<string>();
		int batchSize = Instance.m_OnlineResumeBatchSize;
		int batchIndex = 0;
		int sizeCount = 0;
		foreach( int i in miniHexOrder )
		{
			// Sets the first init parameter of each mini hex to true in the map data itself before
			// sending it.
			_map.m_MiniHexInstArray[i][0] = true;

			string s = _map.m_MiniHexArray[i];
			prefabNames.Add( s );

			// The size estimate is 2 per character and 4 per init element and per view ID. For
			// example, "MMfire" (6 chars) gives 12, plus 3 params for 12, plus a 10-char state for
			// 20, plus 4, totals 48. That exceeds the default 20, so each object goes out alone.
			sizeCount += s.Length * 2; // unicode = 2 bytes

			object[] o = _map.m_MiniHexInstArray[i];
			initParams.Add( o );
			sizeCount += o.Length * 4; // 32 bit = 4 bytes

			s = _map.m_MiniHexStateDataArray[i];
			objectState.Add( s );
			sizeCount += s.Length * 2; // unicode = 2 bytes

			vids.Add( PhotonNetwork.AllocateSceneViewID() );
			sizeCount += 4; // 32 bit = 4 bytes

			// send every Instance.m_OnlineResumeBatchSize batch or if it's the last object.
			if( sizeCount > batchSize ||
			    ( i == miniHexOrder[miniHexOrder.Count-1] && objectState.Count > 0 ) )
			{
				sizeCount = 0;
				object[] prefabArray = FTKUtil.ListToObjectArray<string>(prefabNames);
				object[] initArray = FTKUtil.ListToObjectArray<object[]>(initParams);
				object[] stateArray = FTKUtil.ListToObjectArray<string>(objectState);
				object[] vidArray = FTKUtil.ListToObjectArray<int>(vids);
				Debug.LogFormat("Sending batch {0} count = {1}", batchIndex ++, prefabNames.Count );
				// With only one player in the room, nothing is sent and the batch is just resumed
				// locally.
				if( PhotonNetwork.playerList.Length > 1 )
				{
					// The arrays go out in this order: prefab, view IDs, state, then init params.
					// Only the last carries the create flag.
					yield return SendLoadObjectList( GameLogic.ResumeListType.Prefab, prefabArray );
					yield return SendLoadObjectList( GameLogic.ResumeListType.ViewID, vidArray );
					yield return SendLoadObjectList( GameLogic.ResumeListType.StateParams, stateArray );
					yield return SendLoadObjectList( GameLogic.ResumeListType.InitParams, initArray, true );
				}
				for( int j = 0; j < prefabNames.Count; j ++ )
				{
					GameLogic.ResumeMiniHex( j, prefabArray, vidArray, stateArray, initArray );
					// The loader yields a frame after every m_OnlineResumeBatchSize2 local
					// resumes.
					if( (j+1) % Instance.m_OnlineResumeBatchSize2 == 0 )
						yield return null;
				}
				prefabNames.Clear();
				vids.Clear();
				objectState.Clear();
				initParams.Clear();
			}
		}
		yield break;
	}

	// Coroutine function that deserializes and recreates the map.
	public IEnumerator LoadCR( HexMapSerialize _map, Action _onFinished )
	{
		// The order matters: towns are created from the HexInfos spawned in the first step, and
		// mini hexes follow the towns.
		yield return LoadCR_HexInfo( _map );

		FTKHex.Instance.SpawnAllBorderHex( _map.m_BorderHexPosArray, _map.m_BorderHexRotArray );
		FTKHub.Instance.NetworkInstantisateMarker();

		yield return LoadCR_Town( _map );

		yield return LoadCR_MiniHex( _map );

		float lastTime = Time.realtimeSinceStartup;
		FTKHex.Instance.InitializePOIMapData();
		if (m_ShowLog)
			Debug.Log("InitalizePOIMapData time " + (Time.realtimeSinceStartup - lastTime));
		// A sync pause happens here only when POI initialization took longer than m_YieldTime.
		if( (Time.realtimeSinceStartup - lastTime) > m_YieldTime )
		{
			yield return null;
			GameLogic.Instance.WaitForClientRPCComplete( LoadCRSync, null );
			while( GameLogic.Instance.m_ClientsReady[LoadCRSync] < uiStartGame.Instance.m_UniqueClients.Count )
			{
				yield return null;
			}
			lastTime = Time.realtimeSinceStartup;
		}

		// The ready flag is set one frame before the callback runs.
		GameFlowMC.Instance.m_IsMapReady = true;

		yield return null;
		_onFinished();
		yield break;
	}


	/// <summary>
	/// Each frame, the speed t grows by the drop acceleration and the height moves by t times
	/// deltaTime, while x and z follow the marker. The canvas position is the viewport position
	/// scaled by canvas size and shifted to the centre. The loop runs while the height stays above
	/// the marker's world height.
	/// </summary>
	public IEnumerator DropMarkerCoroutine(uiQuestMarker _marker, Vector3 _startPos)
	{
		float t = VisualParams.Instance.m_QuestMarkDropStartVel;
		while(_startPos.y > _marker.m_WorldPos.y)
		{
			Vector3 startPos = _startPos;
			t += VisualParams.Instance.m_QuestMarkDropAcc * Time.deltaTime;
			startPos.y += t * Time.deltaTime;

			Vector3 p = _marker.m_WorldPos;
			_startPos = new Vector3(p.x, startPos.y, p.z);
			Vector3	_vpos = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(_startPos);
			Vector3 pos;
			pos.x = FTKUI.Instance.m_MainCanvas.rect.width * _vpos.x - FTKUI.Instance.m_MainCanvas.rect.width / 2f;
			pos.y = FTKUI.Instance.m_MainCanvas.rect.height * _vpos.y - FTKUI.Instance.m_MainCanvas.rect.height / 2f;
			pos.z = 0;

			RectTransform rt = _marker.GetComponent<RectTransform>();
			rt.localPosition = pos;
			yield return null;
		}
		// Reparents without keeping world position and resets the scale. Only non-ping markers
		// clear the global wait flag.
		_marker.transform.SetParent(_marker.m_MarkerHolder.transform, false);
		_marker.transform.localScale = Vector3.one;
		if(!_marker.m_IsPing)
		{
			MessageCoordinator.gWaitForMarker = false;
		}
		_marker.m_MarkerLanded = true;
		yield break;
	}

	/// <summary>
	/// Returns early while the flag is set, so repeated calls start only one report coroutine.
	/// </summary>
	public void ShowBugForm( Action pAfterOpen = null )
	{
		if (m_BugFormShowing)
		{
			return;
		}

		m_BugFormShowing = true;
		StartCoroutine(ShowBugReport(pAfterOpen));
	}

    /// <summary>
    /// Waits 0.25 s, then waits each frame until the system dialog root is inactive. It then
    /// creates the report and waits another 0.25 s before showing the form.
    /// </summary>
    public IEnumerator ShowBugReport( Action pAfterOpen=null )
    {
		yield return new WaitForSeconds(0.25f);
        while (uiSystemDialog.Instance.m_DialogRoot.gameObject.activeInHierarchy)
        {
            yield return null;
        }

		uiSystemDialog.Instance.CreateBugReport(true);
		yield return new WaitForSeconds(0.25f);
		uiSystemDialog.Instance.ShowBugForm( pAfterOpen );
    }
}

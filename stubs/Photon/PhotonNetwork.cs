// Stand-in for PUN's PhotonNetwork: offline rooms, local instantiation and view IDs; no server answers an online connect.
using System;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	static bool isOfflineMode;
	static ConnectionState state = ConnectionState.Disconnected;
	static int lastUsedViewSubId, lastUsedViewSubIdStatic;

	public static PhotonPlayer player { get; } = new PhotonPlayer(true, -1, "");
	public static Room room { get; private set; }
	public static AuthenticationValues AuthValues { get; set; }

	public static bool offlineMode
	{
		get { return isOfflineMode; }
		set
		{
			if (value == isOfflineMode) return;
			state = ConnectionState.Disconnected;
			isOfflineMode = value;
			room = null;
			player.ID = -1;
			if (value) SendMonoMessage("OnConnectedToMaster");
		}
	}

	public static ConnectionState connectionState { get { return isOfflineMode ? ConnectionState.Connected : state; } }

	// Only an offline room can be joined here, and its one player is the master client.
	public static bool isMasterClient { get { return isOfflineMode; } }

	public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
	public static PhotonPlayer[] playerList { get { return room != null ? new[] { player } : new PhotonPlayer[0]; } }
	public static PhotonPlayer[] otherPlayers { get { return Array.FindAll(playerList, p => !p.IsLocal); } }

	// A lobby lives on the master server, which is never reached here.
	public static bool insideLobby { get { return false; } }
	public static RoomInfo[] GetRoomList() { return new RoomInfo[0]; }
	public static bool JoinLobby() { return NotOnMaster("JoinLobby"); }
	public static bool LeaveLobby() { return NotOnMaster("LeaveLobby"); }

	static bool NotOnMaster(string op)
	{
		Debug.LogWarning(op + " failed: the client is not on the master server.");
		return false;
	}

	/// <summary>
	/// The game version is ignored in this stub, while PUN sends it with the connect so that only
	/// clients of the same version meet.
	/// </summary>
	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion) { return region != CloudRegionCode.none && Connect(); }
	/// <summary>
	/// PUN first tries the region saved in BestRegionCodeInPreferences, or pings every region to
	/// choose one. This stub does neither, ignores the game version and goes straight to Connect.
	/// </summary>
	public static bool ConnectToBestCloudServer(string gameVersion) { return Connect(); }

	// The attempt fails on the next frame, as it does without a network.
	static bool Connect()
	{
		if (state != ConnectionState.Disconnected)
		{
			Debug.LogWarning("Connect failed: the client is already " + state + ".");
			return false;
		}
		if (isOfflineMode)
		{
			offlineMode = false;
			Debug.LogWarning("Connecting disabled the offline mode. No longer offline.");
		}
		state = ConnectionState.Connecting;
		if (PhotonHandler.SP == null)
		{
			GameObject go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			PhotonHandler.SP = go.AddComponent<PhotonHandler>();
		}
		return true;
	}

	internal static void FailPendingConnect()
	{
		if (state != ConnectionState.Connecting) return;
		state = ConnectionState.Disconnected;
		Debug.LogWarning("Connect failed: no Photon server can be reached.");
		SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
	}

	public static void Disconnect()
	{
		if (isOfflineMode)
		{
			isOfflineMode = false;
			room = null;
			player.ID = -1;
		}
		else if (state != ConnectionState.Connecting) return;
		state = ConnectionState.Disconnected;
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return EnterOfflineRoom("CreateRoom", roomName, roomOptions); }
	public static bool JoinRoom(string roomName) { return EnterOfflineRoom("JoinRoom", roomName, null); }

	static bool EnterOfflineRoom(string op, string roomName, RoomOptions roomOptions)
	{
		if (!isOfflineMode)
		{
			Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations.");
			return false;
		}
		if (room != null)
		{
			Debug.LogError(op + " failed. In offline mode you still have to leave a room to enter another.");
			return false;
		}
		player.ID = 1;
		room = new Room(roomName, roomOptions);
		SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
		return true;
	}

	// Merges into the local player's properties and raises the change as PUN does outside an online room.
	public static void SetPlayerCustomProperties(Hashtable customProperties) { player.SetCustomProperties(customProperties); }

	// Nobody else is in the room, so there is no connection to close.
	public static bool CloseConnection(PhotonPlayer kickPlayer) { return Array.IndexOf(otherPlayers, kickPlayer) >= 0; }

	/// <summary>
	/// The group argument is ignored in this stub, while PUN gives it to the new object's
	/// PhotonViews as their interest group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return DoInstantiate(prefabName, position, rotation, data, player.ID, "Instantiate");
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return DoInstantiate(prefabName, position, rotation, data, 0, "InstantiateSceneObject");
	}

	// The prefab's views carry the new IDs and data while it is cloned, so the copy's Awake sees them.
	static GameObject DoInstantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId, string op)
	{
		if (room == null)
		{
			Debug.LogError("Failed to " + op + " prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		PhotonView[] views = prefab != null ? prefab.GetComponentsInChildren<PhotonView>(true) : new PhotonView[0];
		if (views.Length == 0)
		{
			Debug.LogError("Failed to " + op + " prefab: " + prefabName + ". The prefab must be in Resources and have a PhotonView.");
			return null;
		}
		int[] ids = new int[views.Length];
		for (int i = 0; i < views.Length; i++)
		{
			ids[i] = ownerId == 0 ? AllocateViewID(0, ref lastUsedViewSubIdStatic) : AllocateViewID(ownerId, ref lastUsedViewSubId);
			views[i].Prepare(ids[i], data);
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in views) v.Prepare(0, null);
		views = go.GetComponentsInChildren<PhotonView>(true);
		for (int i = 0; i < views.Length; i++)
		{
			views[i].instantiationData = data;
			views[i].viewID = ids[i];
			views[i].isRuntimeInstantiated = true;
		}
		object[] info = { new PhotonMessageInfo(player, views[0]) };
		foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>()) Send(mb, "OnPhotonInstantiate", info);
		return go;
	}

	public static int AllocateSceneViewID()
	{
		if (!isMasterClient)
		{
			Debug.LogError("Only the Master Client can AllocateSceneViewID(). Check PhotonNetwork.isMasterClient!");
			return -1;
		}
		return AllocateViewID(0, ref lastUsedViewSubIdStatic);
	}

	static int AllocateViewID(int ownerId, ref int lastSubId)
	{
		for (int i = 1; i < MAX_VIEW_IDS; i++)
		{
			lastSubId = lastSubId % (MAX_VIEW_IDS - 1) + 1;
			int id = ownerId * MAX_VIEW_IDS + lastSubId;
			if (PhotonView.Find(id) == null) return id;
		}
		throw new Exception("AllocateViewID() failed. User " + ownerId + " is out of subIds, as all viewIDs are used.");
	}

	// Destroys every networked-instantiated object and starts the view IDs afresh.
	public static void DestroyAll()
	{
		if (!isMasterClient)
		{
			Debug.LogError("Couldn't call DestroyAll() as only the master client is allowed to call this.");
			return;
		}
		foreach (PhotonView v in PhotonView.All())
			if (v.isRuntimeInstantiated)
			{
				v.Unregister();
				UnityEngine.Object.Destroy(v.gameObject);
			}
		lastUsedViewSubId = lastUsedViewSubIdStatic = 0;
	}

	// PUN's SendMonoMessage: one argument goes as itself, several as one object[].
	internal static void SendMonoMessage(string methodName, params object[] parameters)
	{
		object[] args = parameters.Length == 0 ? parameters : new[] { parameters.Length == 1 ? parameters[0] : parameters };
		foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
			Send(mb, methodName, args);
	}

	static void Send(UnityEngine.MonoBehaviour mb, string methodName, object[] args)
	{
		foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			ParameterInfo[] ps = m.GetParameters();
			if (m.Name != methodName || ps.Length > args.Length || ps.Length == 1 && !PhotonView.Fits(ps[0].ParameterType, args[0])) continue;
			try { m.Invoke(mb, ps.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
			return;
		}
	}
}

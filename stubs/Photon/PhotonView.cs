// Stand-in for PUN's PhotonView, PhotonTargets, PunRPC, PhotonMessageInfo and PhotonStream: RPCs run at once on this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// PUN's PhotonTargets also has AllBuffered and AllBufferedViaServer, which this stub does not
/// define.
/// </summary>
public enum PhotonTargets { All, Others, MasterClient, OthersBuffered, AllViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	public readonly double timestamp;

	public PhotonMessageInfo(PhotonPlayer player, PhotonView view)
	{
		sender = player;
		photonView = view;
		// This stub uses Time.time, while in PUN the timestamp is the server time
		// (PhotonNetwork.time) at which the message was sent.
		timestamp = Time.time;
	}
}

/// <summary>
/// Empty in this stub, while PUN's PhotonStream has isWriting, SendNext and ReceiveNext for
/// OnPhotonSerializeView.
/// </summary>
public class PhotonStream { }

public class PhotonView : Photon.MonoBehaviour
{
	static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	static readonly Dictionary<Type, MethodInfo[]> rpcMethods = new Dictionary<Type, MethodInfo[]>();
	static readonly Dictionary<int, object[]> instantiating = new Dictionary<int, object[]>();

	public int viewIdField;
	public int ownerId;
	public bool isRuntimeInstantiated;
	[NonSerialized] public object[] instantiationDataField;

	public int viewID
	{
		get { return viewIdField; }
		set
		{
			Unregister();
			viewIdField = value;
			ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
			if (value != 0) views[value] = this;
		}
	}

	// Not serialized: while a clone wakes, its data is fetched by view id, as PUN fetches it by instantiation id.
	public object[] instantiationData { get { return instantiationDataField ?? (instantiating.TryGetValue(viewIdField, out object[] data) ? data : null); } set { instantiationDataField = value; } }

	public PhotonPlayer owner { get { return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ownerId); } }

	// Scene objects, and those of players who are gone, belong to the master client.
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || owner == null && PhotonNetwork.isMasterClient; } }

	public static PhotonView Find(int viewID) { return views.TryGetValue(viewID, out PhotonView v) && v != null ? v : null; }
	internal static PhotonView[] All() { return views.Values.ToArray(); }

	internal void Prepare(int id, object[] data)
	{
		instantiating.Remove(viewIdField);
		viewIdField = id;
		ownerId = id / PhotonNetwork.MAX_VIEW_IDS;
		if (data != null) instantiating[id] = data;
	}

	internal void Unregister()
	{
		if (views.TryGetValue(viewIdField, out PhotonView v) && v == this) views.Remove(viewIdField);
	}

	protected void Awake()
	{
		if (viewIdField != 0) views[viewIdField] = this;
	}

	protected void OnDestroy() { Unregister(); }

	// Others are on no other machine; the master client is this one.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered || target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
		ExecuteRpc(methodName, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer.ID == PhotonNetwork.player.ID) ExecuteRpc(methodName, parameters);
	}

	// Calls every [PunRPC] method of that name on this object's scripts, with the arguments as they come off the wire.
	void ExecuteRpc(string methodName, object[] parameters)
	{
		if (PhotonNetwork.room == null)
		{
			Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
			return;
		}
		object[] args = Array.ConvertAll(parameters ?? new object[0], Protocol.Wire);
		bool called = false;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
		{
			Type type = mb.GetType();
			if (!rpcMethods.TryGetValue(type, out MethodInfo[] methods))
				rpcMethods[type] = methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.IsDefined(typeof(PunRPC), true)).ToArray();
			foreach (MethodInfo m in methods)
			{
				if (m.Name != methodName) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] call = null;
				if (ps.Length == args.Length && Matches(ps, args)) call = args;
				else if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo) && Matches(ps, args))
					call = args.Append(new PhotonMessageInfo(PhotonNetwork.player, this)).ToArray();
				else if (ps.Length == 1 && ps[0].ParameterType.IsArray)
				{
					// An array passed as the whole params list arrives as its elements.
					Array a = Array.CreateInstance(ps[0].ParameterType.GetElementType(), args.Length);
					Array.Copy(args, a, args.Length);
					call = new object[] { a };
				}
				if (call == null) continue;
				called = true;
				m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, call, null);
			}
		}
		if (!called) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes " + args.Length + " argument(s).");
	}

	static bool Matches(ParameterInfo[] ps, object[] args)
	{
		for (int i = 0; i < args.Length; i++)
			if (!Fits(ps[i].ParameterType, args[i])) return false;
		return true;
	}

	internal static bool Fits(Type t, object a)
	{
		return a == null || t.IsInstanceOfType(a) || t.IsEnum && Enum.GetUnderlyingType(t).IsInstanceOfType(a);
	}
}

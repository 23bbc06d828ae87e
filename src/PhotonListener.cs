/*
 * Overrides each listed Photon callback of the FTKNetworkMC base only to log it through
 * DebugCache, with no other effect on the connection or room. DebugCache keeps a running count per
 * callback name for the lifetime of the component, so the log shows which events fired and how
 * often; the third OnJoinedRoom, for example, logs "called 3 time(s)". Callback arguments, such as
 * the disconnect cause or the new master client, are not logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ExitGames.Client.Photon;

public class PhotonListener : FTKNetworkMC
{
    /// <summary>
    /// Call counts keyed by the name passed to DebugCache; nothing here resets them.
    /// </summary>
    Dictionary<string, int> _cacheCalls = new Dictionary<string, int>();

    public override void OnConnectedToMaster()
    {
        DebugCache("OnConnectedToMaster");
    }
    public override void OnConnectedToPhoton()
    {
        DebugCache("OnConnectedToPhoton");
    }
    public override void OnJoinedLobby()
    {
        DebugCache("OnJoinedLobby");
    }
    public override void OnLeftLobby()
    {
        DebugCache("OnLeftLobby");
    }
    public override void OnReceivedRoomListUpdate()
    {
        DebugCache("OnReceivedRoomListUpdate");
    }
    public override void OnDisconnectedFromPhoton()
    {
        DebugCache("OnDisconnectedFromPhoton");
    }
    /// <summary>
    /// Only the callback name is logged, not the DisconnectCause.
    /// </summary>
    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        DebugCache("OnFailedToConnectToPhoton");
    }
    public override void OnLeftRoom()
    {
        DebugCache("OnLeftRoom");
    }
    public override void OnPhotonMaxCccuReached()
    {
        DebugCache("OnPhotonMaxCccuReached");
    }
    public override void OnCustomAuthenticationFailed(string debugMessage)
    {
        DebugCache("OnCustomAuthenticationFailed");
    }
    public override void OnCustomAuthenticationResponse(Dictionary<string, object> data)
    {
        DebugCache("OnCustomAuthenticationResponse");
    }
    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        DebugCache("OnPhotonCreateRoomFailed");
    }
    public override void OnLobbyStatisticsUpdate()
    {
        DebugCache("OnLobbyStatisticsUpdate");
    }
    /// <summary>
    /// OnValidate is a Unity editor callback, not a Photon one; it is counted the same way whenever
    /// the editor loads or changes the component.
    /// </summary>
    protected override void OnValidate()
    {
        DebugCache("OnValidate");
    }
    public override void OnSyncMember()
    {
        DebugCache("OnSyncMember");
    }
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        DebugCache("OnMasterClientSwitched");
    }
    public override void OnOwnershipRequest(object[] viewAndPlayer)
    {
        DebugCache("OnOwnershipRequest");
    }
    public override void OnOwnershipTransfered(object[] viewAndPlayers)
    {
        DebugCache("OnOwnershipTransfered");
    }
    public override void OnCreatedRoom()
    {
        DebugCache("OnCreatedRoom");
    }
    public override void OnJoinedRoom()
    {
        DebugCache("OnJoinedRoom");
    }
    public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        DebugCache("OnPhotonCustomRoomPropertiesChanged");
    }
    public override void OnConnectionFail(DisconnectCause cause)
    {
        DebugCache("OnConnectionFail");
    }
    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        DebugCache("OnPhotonJoinRoomFailed");
    }
    public override void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer)
    {
        DebugCache("OnPhotonPlayerActivityChanged");
    }
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        DebugCache("OnPhotonPlayerConnected");
    }
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        DebugCache("OnPhotonPlayerDisconnected");
    }
    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        DebugCache("OnPhotonPlayerPropertiesChanged");
    }
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        DebugCache("OnPhotonRandomJoinFailed");
    }
    /// <summary>
    /// If a PhotonView observes this component, this runs on every serialization and logs each
    /// time.
    /// </summary>
    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        DebugCache("OnPhotonSerializeView");
    }
    public override void OnUpdatedFriendList()
    {
        DebugCache("OnUpdatedFriendList");
    }
    public override void OnWebRpcResponse(OperationResponse response)
    {
        DebugCache("OnWebRpcResponse");
    }

    /// <summary>
    /// The first call for a name seeds its count at 0 and then increments it, so counts start at 1.
    /// </summary>
    void DebugCache(string pMsg)
    {
        if (!_cacheCalls.ContainsKey(pMsg))
            _cacheCalls[pMsg] = 0;
        _cacheCalls[pMsg]++;

        Debug.Log("[PHOTONLISTENER] " + pMsg + " called " + _cacheCalls[pMsg] + " time(s)");
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// Network base of the objects run by the master client: RPC goes to the master, and the master
/// counts clients at named sync points. A sync point passes once every client in the room has
/// reported, so with one client it passes as soon as that client does.
/// </summary>
public class FTKNetworkMC : FTKNetworkNonMC
{
    public static int MaxPlayers
    {
        get { return GameFlowMC.gMaxPlayers; }
    }

    /// <summary>
    /// Master only: clients that reported at each sync point since it was last reset.
    /// </summary>
    [NonSerialized]
    public Dictionary<string, int> m_ClientsReady = new Dictionary<string, int>();

    Dictionary<string, Action> m_ClientsReadyActions = new Dictionary<string, Action>();

    public void RPC(string _method, params object[] _params)
    {
        _sendRPC(_method, PhotonTargets.MasterClient, _params);
    }

    public void ClientsReadyReset(string _sync)
    {
        m_ClientsReady[_sync] = 0;
    }

    /// <summary>
    /// Reports this client at the sync point to the master.
    /// </summary>
    public void ClientReady(string _sync)
    {
        RPC("ClientReadyRPC", _sync);
    }

    [PunRPC]
    public void ClientReadyRPC(string _sync)
    {
        int _count;
        m_ClientsReady.TryGetValue(_sync, out _count);
        m_ClientsReady[_sync] = ++_count;
        Action _action;
        if (_count >= PhotonNetwork.playerList.Length && m_ClientsReadyActions.TryGetValue(_sync, out _action))
        {
            m_ClientsReadyActions.Remove(_sync);
            if (_action != null)
            {
                _action();
            }
        }
    }

    /// <summary>
    /// Master: restarts the count and calls _onReady once every client has called ClientReady.
    /// </summary>
    public void WaitForClientReady(string _sync, Action _onReady)
    {
        ClientsReadyReset(_sync);
        m_ClientsReadyActions[_sync] = _onReady;
    }

    /// <summary>
    /// As WaitForClientReady, with the master counted at once.
    /// </summary>
    public void WaitForClientReadyNotSelf(string _sync, Action _onReady)
    {
        WaitForClientReady(_sync, _onReady);
        ClientReadyRPC(_sync);
    }

    /// <summary>
    /// Master: every client answers once it has run all RPCs sent to it before this one, so the
    /// count reaching the client count means they are all caught up.
    /// </summary>
    public void WaitForClientRPCComplete(string _sync, Action _onComplete)
    {
        WaitForClientReady(_sync, _onComplete);
        RPCAllSelf("ClientRPCCompleteRPC", _sync);
    }

    public void WaitForClientRPCCompleteNotSelf(string _sync)
    {
        WaitForClientReadyNotSelf(_sync, null);
        RPCAllButSelf("ClientRPCCompleteRPC", _sync);
    }

    [PunRPC]
    public void ClientRPCCompleteRPC(string _sync)
    {
        ClientReady(_sync);
    }
}

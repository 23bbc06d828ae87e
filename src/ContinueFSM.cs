using UnityEngine;
using HutongGames.PlayMaker;

//##################################################################################################################################################
// class ContinueFSM
//##################################################################################################################################################
public class ContinueFSM
{
    /// <summary>
    /// FSM that receives the continue event when neither callback is set.
    /// </summary>
    public Fsm      m_FSM;
    /// <summary>
    /// Lets Continue act here when PhotonNetwork.player.ID is -1, which can never equal a real
    /// caller ID check.
    /// </summary>
    public bool     m_IsLocal = false;
    
    /// <summary>
    /// Fallback value handed to the object callback, or used as the FSM event name when it is a
    /// string.
    /// </summary>
    private System.Object        m_ContinueObject = null;
    private System.Action        m_CompleteDelegate = null;
    private System.Action<System.Object> m_CompleteDelegate_1 = null;

    /// <summary>
    /// Player ID of the client that owns the countdown; together with m_ID it keys the instance in
    /// ContinueFSMManager.m_ContinueFSMs.
    /// </summary>
    public int      m_CallerID = -1;
    /// <summary>
    /// Stays -1 until assigned, and Continue does nothing while it is -1.
    /// </summary>
    public int      m_ID = -1;

    public WaitClients m_WaitClients   = WaitClients.Self;
    public int                  m_WaitCount = 1;

    public enum WaitClients
    {
        None,
        Self,
        All,
        AllButSelf,
    }

    public ContinueFSM(WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        _setWaitCount(_waitClients);
    }

    public ContinueFSM(Fsm _fsm, string _event, WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        _setWaitCount(_waitClients);
        m_FSM = _fsm;
        m_ContinueObject = _event;
    }

    public ContinueFSM(ContinueFSM _cfsm, string _event, WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        _setWaitCount(_waitClients);
        m_FSM = _cfsm.m_FSM;
        m_ContinueObject = _event;
    }

    public ContinueFSM(System.Action<System.Object> _action, WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        _setWaitCount(_waitClients);
        m_CompleteDelegate_1 = _action;
    }

    public ContinueFSM(System.Action _action, WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        _setWaitCount(_waitClients);
        m_CompleteDelegate = _action;
    }
    
    /// <summary>
    /// Reads the player list at call time, so All and AllButSelf reflect who is connected now. With
    /// 4 players, All gives 4 and AllButSelf gives 3.
    /// </summary>
    private void _setWaitCount(WaitClients _waitClients)
    {
        m_WaitClients = _waitClients;
        switch(m_WaitClients)
        {
        case WaitClients.None: m_WaitCount = 0; break;
        case WaitClients.Self: m_WaitCount = 1; break;
        case WaitClients.AllButSelf: m_WaitCount = PhotonNetwork.playerList.Length-1; break;
        case WaitClients.All: m_WaitCount = PhotonNetwork.playerList.Length; break;
        }
    }

    /// <summary>
    /// Recomputes the count from scratch, discarding any Continue calls already counted.
    /// </summary>
    public void MakeWaitAllClient()
    {
        _setWaitCount(WaitClients.All);
    }

    /// <summary>
    /// With None the count is 0 and never decremented, so the first owner-side call fires at once.
    /// Otherwise each call decrements, and the target fires only on the call that lands exactly on
    /// 0. Calls past that push the count negative, which logs an error and fires nothing.
    /// </summary>
    public void Continue(System.Object _v = null)
    {
        if (m_ID == -1)
            return;
        
        if (m_CallerID == PhotonNetwork.player.ID || (PhotonNetwork.player.ID == (-1) && m_IsLocal))
        {
            if (m_WaitClients != WaitClients.None)
            {
                m_WaitCount--;
            }
            if (m_WaitCount < 0)
            {
                Debug.LogError("ContinueFSM::Continue(object _v) m_WaitCount is less than 0");
            }
            if (m_WaitCount == 0)
            {
                // Precedence is object callback, then plain callback, then FSM; only the first
                // non-null one runs.
                if (m_CompleteDelegate_1 != null)
                {
                    // A non-null argument overrides the stored object; the callback receives null
                    // only when both are null.
                    if (_v != null)
                        m_CompleteDelegate_1(_v);
                    else if (m_ContinueObject != null)
                        m_CompleteDelegate_1(m_ContinueObject);
                    else
                        m_CompleteDelegate_1(null);
                }
                else if (m_CompleteDelegate != null)
                    m_CompleteDelegate();
                else if (m_FSM != null)
                {
                    // Only string values become FSM events; any other value type falls through to
                    // the stored event or to the log.
                    if (_v != null && (_v.GetType() == typeof(string)))
                    {
                        m_FSM.Event(_v.ToString());
                    }
                    else if (m_ContinueObject != null && (m_ContinueObject.GetType() == typeof(string)))
                    {
                        m_FSM.Event(m_ContinueObject.ToString());
                    }
                    else
                    {
                        Debug.Log("ContinueFSM::Continue(object _v) _v is null and has m_FSM");
                    }
                }
            }
        }
        else
        {
            // Non-owners send the call to the owner, where the countdown is actually kept.
            ContinueFSMManager.Instance.RPC_Client("ContinueRPC", new FTKPlayerID(0, m_CallerID),
            	new object[] {m_CallerID, m_ID, _v});
        }
    }

    public void SetEvent(string _event)
    {
        m_ContinueObject = _event;
    }
    
    public void SetObject(System.Object _v)
    {
        m_ContinueObject = _v;
    }
    
    public static byte[] Serialize(System.Object customobject)
    {
        ContinueFSM _item = (ContinueFSM)customobject;
        // Room for two 32-bit ints, caller ID then ID; Deserialize must read them in the same
        // order.
        byte[] bytes = new byte[2*4];
        int index = 0;
        ExitGames.Client.Photon.Protocol.Serialize(_item.m_CallerID, bytes, ref index);
        ExitGames.Client.Photon.Protocol.Serialize(_item.m_ID, bytes, ref index);
        
        return bytes;
    }

    public static System.Object Deserialize(byte[] bytes)
    {
        int index = 0;
        int _callerID;
        ExitGames.Client.Photon.Protocol.Deserialize(out _callerID, bytes, ref index);
        int _id;
        ExitGames.Client.Photon.Protocol.Deserialize(out _id, bytes, ref index);
        
        ContinueFSM _item = null;
        if (ContinueFSMManager.Instance.m_ContinueFSMs.ContainsKey(_callerID))
        {
            var dic = ContinueFSMManager.Instance.m_ContinueFSMs[_callerID];
            if (dic.ContainsKey(_id))
            {
                _item = dic[_id];
                // Reuses the registered instance only when this client owns it; otherwise it
                // builds a new one carrying the same IDs.
                if (_item.m_CallerID == PhotonNetwork.player.ID)
                {
                    return _item;
                }
            }
        }
        _item = new ContinueFSM();
        _item.m_CallerID = _callerID;
        _item.m_ID = _id;
        // Marks the copy local when its caller is this player, so Continue can take the local
        // branch.
        if (_callerID == PhotonNetwork.player.ID)
            _item.m_IsLocal = true;
        ContinueFSMManager.Instance.Add(_item);
        return _item;
    }
}

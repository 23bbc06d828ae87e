using System;
using System.Collections.Generic;
using System.Reflection;
using FullInspector;
using UnityEngine;

/// <summary>
/// Network base of the game's scripts: RPC wrappers over the object's PhotonView, member sync to
/// the other clients, and state data for saves. Synced and saved fields travel as a Full
/// Serializer dictionary of field name to value.
/// </summary>
public class FTKNetworkNonMC : Photon.PunBehaviour
{
    static BindingFlags gFieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    [NonSerialized]
    public PhotonView m_PhotonView;

    /// <summary>
    /// True while the object is rebuilt from saved state; subclasses set it from their
    /// instantiation data.
    /// </summary>
    [NonSerialized]
    public bool m_IsDeserializing;

    public bool IsMasterClient
    {
        get { return PhotonNetwork.isMasterClient; }
    }

    /// <summary>
    /// Scene objects belong to the master client, players' objects to their client.
    /// </summary>
    public bool IsOwner
    {
        get { return m_PhotonView.isMine; }
    }

    protected virtual void Awake()
    {
        m_PhotonView = GetComponent<PhotonView>();
    }

    protected virtual void OnValidate()
    {
        m_PhotonView = GetComponent<PhotonView>();
    }

    #region RPC

    protected void _sendRPC(string _method, PhotonTargets _targets, object[] _params)
    {
        RPC_Cache.AddRPC(_method, _params);
        m_PhotonView.RPC(_method, _targets, _params);
    }

    public void RPCAllSelf(string _method, params object[] _params)
    {
        _sendRPC(_method, PhotonTargets.All, _params);
    }

    public void RPCAllButSelf(string _method, params object[] _params)
    {
        _sendRPC(_method, PhotonTargets.Others, _params);
    }

    /// <summary>
    /// The server relays the call to everyone, this client included, so all receive it in the same
    /// order.
    /// </summary>
    public void RPCAllViaServer(string _method, params object[] _params)
    {
        _sendRPC(_method, PhotonTargets.AllViaServer, _params);
    }

    public void RPC_Client(string _method, FTKPlayerID _client, params object[] _params)
    {
        RPC_Cache.AddRPC(_method, _params);
        m_PhotonView.RPC(_method, _client.m_PhotonPlayer, _params);
    }

    public void RPC_Clients(string _method, FTKPlayerID[] _clients, params object[] _params)
    {
        foreach (FTKPlayerID _client in _clients)
        {
            RPC_Client(_method, _client, _params);
        }
    }

    public void RPCOwner(string _method, params object[] _params)
    {
        // A scene object has no owner of its own: the master client owns it.
        if (m_PhotonView.owner == null)
        {
            _sendRPC(_method, PhotonTargets.MasterClient, _params);
            return;
        }
        RPC_Cache.AddRPC(_method, _params);
        m_PhotonView.RPC(_method, m_PhotonView.owner, _params);
    }

    #endregion

    #region Sync Member

    /// <summary>
    /// Sends this client's value of the named field to the other clients.
    /// </summary>
    public void SyncMember(string _member)
    {
        FieldInfo _field = GetType().GetField(_member, gFieldFlags);
        if (_field == null)
        {
            Debug.LogError("SyncMember: " + GetType() + " has no field '" + _member + "'");
            return;
        }
        Dictionary<string, object> _values = new Dictionary<string, object>();
        _values[_member] = _field.GetValue(this);
        RPCAllButSelf("SyncMemberRPC", SerializationHelpers.SerializeToContent<Dictionary<string, object>, FullSerializerSerializer>(_values));
    }

    /// <summary>
    /// Syncs the field that holds this very object.
    /// </summary>
    public void SyncMember(object _value)
    {
        foreach (FieldInfo _field in GetType().GetFields(gFieldFlags))
        {
            if (ReferenceEquals(_field.GetValue(this), _value))
            {
                SyncMember(_field.Name);
                return;
            }
        }
        Debug.LogError("SyncMember: no field of " + GetType() + " holds " + _value);
    }

    public void SyncMembers(params string[] _members)
    {
        foreach (string _member in _members)
        {
            SyncMember(_member);
        }
    }

    [PunRPC]
    public void SyncMemberRPC(string _values)
    {
        _setFields(_values);
        OnSyncMember();
    }

    public virtual void OnSyncMember()
    {
    }

    #endregion

    #region State Data

    public virtual void StateDataSerializePrepare()
    {
    }

    public virtual void StateDataDeserializeDone()
    {
    }

    public string StateDataSerialize(bool _prepare)
    {
        if (_prepare)
        {
            StateDataSerializePrepare();
        }
        Dictionary<string, object> _values = new Dictionary<string, object>();
        foreach (FieldInfo _field in GetType().GetFields(gFieldFlags))
        {
            if (_field.IsDefined(typeof(FTKSerialize), true))
            {
                _values[_field.Name] = _field.GetValue(this);
            }
        }
        return SerializationHelpers.SerializeToContent<Dictionary<string, object>, FullSerializerSerializer>(_values);
    }

    /// <summary>
    /// An empty string restores nothing.
    /// </summary>
    [PunRPC]
    public void StateDataDeserialize(string _stateData, bool _done)
    {
        if (!string.IsNullOrEmpty(_stateData))
        {
            _setFields(_stateData);
        }
        if (_done)
        {
            StateDataDeserializeDone();
        }
    }

    /// <summary>
    /// Names that are no field of this object (any longer) are skipped.
    /// </summary>
    private void _setFields(string _values)
    {
        foreach (KeyValuePair<string, object> _value in SerializationHelpers.DeserializeFromContent<Dictionary<string, object>, FullSerializerSerializer>(_values))
        {
            FieldInfo _field = GetType().GetField(_value.Key, gFieldFlags);
            if (_field != null)
            {
                _field.SetValue(this, _value.Value);
            }
        }
    }

    #endregion
}

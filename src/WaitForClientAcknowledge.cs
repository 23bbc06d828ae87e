using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Master side of an acknowledge round: each client listed answers once with the current ack ID,
/// and when the last one has answered, the owner's method named by the event runs after the wait
/// time.
/// </summary>
public class WaitForClientAcknowledge
{
    public FTKPlayerID[] m_AllClients;

    /// <summary>
    /// Photon IDs still to answer.
    /// </summary>
    public List<int> m_WaitList = new List<int>();

    private FTKNetworkMC m_Owner;
    private string m_Event;
    private string m_AckID;
    private float m_WaitTime;

    public WaitForClientAcknowledge(FTKPlayerID[] _allClients, FTKNetworkMC _owner)
    {
        m_AllClients = _allClients;
        m_Owner = _owner;
    }

    public void Wait(string _event, string _ackID, float _waitTime = 0f)
    {
        m_Event = _event;
        m_AckID = _ackID;
        m_WaitTime = _waitTime;
        m_WaitList.Clear();
        foreach (FTKPlayerID _client in m_AllClients)
        {
            m_WaitList.Add(_client.PhotonID);
        }
    }

    /// <summary>
    /// Answers to another ack ID, or repeated ones, are ignored.
    /// </summary>
    public static void AcknowledgeReceived(WaitForClientAcknowledge _wait, string _ackID, int _photonID)
    {
        if (_wait == null || _wait.m_AckID != _ackID || !_wait.m_WaitList.Remove(_photonID))
        {
            return;
        }
        if (_wait.m_WaitList.Count == 0)
        {
            _wait.m_Owner.StartCoroutine(_wait.AllAcknowledgedCR());
        }
    }

    private IEnumerator AllAcknowledgedCR()
    {
        yield return new WaitForSeconds(m_WaitTime);
        m_Owner.SendMessage(m_Event);
    }
}

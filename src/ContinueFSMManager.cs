/*
 * Keeps a registry of ContinueFSM objects keyed first by the creating player's network ID and then
 * by a per-client counter, so that a networked RPC can resume the matching FSM on every client.
 * Register takes local FSMs and assigns both keys. Add takes FSMs whose keys are already set.
 * ContinueRPC resumes one FSM and drops it once it no longer waits.
 */
using System.Collections.Generic;

public class ContinueFSMManager : FTKNetworkNonMC
{
    private static ContinueFSMManager gContinueFSMManager = null;
    /// <summary>
    /// Counts up from 0 on each client, so an ID is unique only together with its caller ID.
    /// </summary>
    private int m_NextContinueID = 0;

    [System.NonSerialized]
    public Dictionary<int, Dictionary<int, ContinueFSM>> m_ContinueFSMs = new Dictionary<int, Dictionary<int, ContinueFSM>>();      //[CallerID][ContinueID]

    public static ContinueFSMManager Instance
    {
        get
        {
            if (gContinueFSMManager == null)
                gContinueFSMManager = FindObjectOfType<ContinueFSMManager>();

            return gContinueFSMManager;
        }
    }

    [PunRPC]
    public void ContinueRPC(int _callerID, int _continueID, object _continueResult)
    {
        if(!m_ContinueFSMs.ContainsKey(_callerID))
        {
            UnityEngine.Debug.LogError("ContinueRPC no " + _callerID);
            return;
        }

        if(!m_ContinueFSMs[_callerID].ContainsKey(_continueID))
        {
            UnityEngine.Debug.LogError("ContinueRPC no " + _callerID + "-" + _continueID);
            return;
        }

        ContinueFSM vCFSM = m_ContinueFSMs[_callerID][_continueID];

        vCFSM.Continue(_continueResult);

        // An entry stays registered while m_WaitCount is non-zero, so later RPCs for the same pair
        // still find it.
        if(vCFSM.m_WaitCount == 0)
            m_ContinueFSMs[_callerID].Remove(_continueID);
    }

    public void Register(ContinueFSM _cfsm)
    {
        _cfsm.m_ID = m_NextContinueID++;
        _cfsm.m_CallerID = PhotonNetwork.player.ID;
        _cfsm.m_IsLocal = true;

        if (!m_ContinueFSMs.ContainsKey(_cfsm.m_CallerID))
            m_ContinueFSMs[_cfsm.m_CallerID] = new Dictionary<int, ContinueFSM>();

        m_ContinueFSMs[_cfsm.m_CallerID][_cfsm.m_ID] = _cfsm;
    }

    public void Add(ContinueFSM _cfsm)
    {
        if(!m_ContinueFSMs.ContainsKey(_cfsm.m_CallerID))
            m_ContinueFSMs[_cfsm.m_CallerID] = new Dictionary<int, ContinueFSM>();

        m_ContinueFSMs[_cfsm.m_CallerID][_cfsm.m_ID] = _cfsm;
    }
}

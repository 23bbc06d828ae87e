/*
 * Shows the end summary for a dungeon run. Show hides the HUD, reads the room count from the
 * dungeon POI and decides whether it beats the stored cellar statistic. ShowCR then lays out one
 * torch per room and reveals them one by one with sounds. After the reveal it shows the new record
 * banner if earned and, when asked, waits for a click that calls CloseSummary, which hides the
 * panel and resumes the caller's ContinueFSM. In testing mode the reveal repeats each time
 * m_TryAgain is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiSummaryScreen : FTKClickAnywhereFocus {
    private static uiSummaryScreen gInstance;

    public Transform m_MainPanel;
    public Text m_RoomCountText;
    public GameObject m_NewRecord;
    public Transform m_TorchRoot;
    public uiSummaryTorch m_TorchPrefab;
    public uiSummaryTorch m_TorchLastPrefab;
    public int m_Spacing;

    public int m_RoomsPerRow = 10;
    public float m_WaitPerTorch = 0.2f;

    public bool m_TryAgain;
    public bool m_IsTesting;
    public int m_TestRoomCount = 32;

    private bool m_CanClose;
    private int m_RoomCount;
    private bool m_IsOpened;
    private bool m_CheckClick;
    private ContinueFSM m_ContinueFSM;
    private bool m_IsNewRecord;
    /// <summary>
    /// Torches from the previous showing, destroyed at the start of the next one.
    /// </summary>
    private uiSummaryTorch[] m_Torches;

    public static uiSummaryScreen Instance
    {
        get
        {
            if (gInstance == null)
                gInstance = FindObjectOfType<uiSummaryScreen>();

            return gInstance;
        }
    }

    public void Show(HexLandID _hexLandID, ContinueFSM _cfsm, bool _checkClick)
    {
        CanvasGroup vCG = uiGameTrackerHUD.Instance.GetComponent<CanvasGroup>();
        vCG.alpha = 0;

        uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0;

        m_NewRecord.gameObject.SetActive(false);

        //Count the rooms
        HexLand vHexLand = _hexLandID.GetHexLand();
        MiniHexInfo vPOI = vHexLand.GetPOI();
        int vFloor = 0;

        // For any other POI type, m_RoomCount and its text keep the values from the previous call.
        if(vPOI.m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon)
        {
            MiniHexDungeon vDungeon = (MiniHexDungeon)vPOI;

            m_RoomCount = vDungeon.GetRoomOverallIndex(1) + 1;
            m_RoomCountText.text = m_RoomCount.ToString();

            vFloor = vDungeon.m_Level + 1;
        }

        //No previous room data (new char)
        int? vRoomCountStats = StatsAchievements.StatsAchievements.GetPlayerStatistic(GridEditor.FTK_statistic.ID.STAT_CELLAR_ROOM_COUNT).Value;
        m_IsNewRecord = false;
        if(vRoomCountStats != null)
        {
            // The comparison uses m_RoomCount - 1, the same value the counter text ends on in
            // ShowCR. With 12 rooms and a stored 10, 11 > 10 marks a new record.
            if (vRoomCountStats != null && (m_RoomCount - 1) > vRoomCountStats)
                m_IsNewRecord = true;
        }

        m_ContinueFSM = _cfsm;
        m_IsOpened = false;
        m_CheckClick = _checkClick;

        StartCoroutine(ShowCR());
    }

    IEnumerator ShowCR()
    {
        m_MainPanel.gameObject.SetActive(true);

        do
        {
            if(m_IsTesting)
            {
                m_IsNewRecord = true;
                m_RoomCount = m_TestRoomCount;
            }

            if (m_Torches != null)
            {
                foreach (uiSummaryTorch vT in m_Torches)
                {
                    if (vT != null)
                        Destroy(vT.gameObject);
                }
            }

            uiSummaryTorch[] vAllTorches = new uiSummaryTorch[m_RoomCount];
            m_Torches = vAllTorches;

            for (int i = 0; i < m_RoomCount; i++)
            {
                uiSummaryTorch vNewTorch = null;

                // The last room gets the separate last-torch prefab and, further down, the death
                // thud sound.
                if (i == m_RoomCount - 1)
                    vNewTorch = Instantiate<uiSummaryTorch>(m_TorchLastPrefab);
                else
                    vNewTorch = Instantiate<uiSummaryTorch>(m_TorchPrefab);

                // Setting parent this way keeps the world transform, which is why scale and local
                // position are reset before the torch is shown.
                vNewTorch.transform.parent = m_TorchRoot;
                vAllTorches[i] = vNewTorch;
            }

            foreach (uiSummaryTorch vT in vAllTorches)
            {
                vT.gameObject.SetActive(false);
            }

            int vHalf = m_RoomsPerRow / 2;
            Vector3 vNextPosition = Vector3.zero;

            int vThisRow = m_RoomsPerRow;

            for (int r = 0; r < m_RoomCount; r++)
            {
                // The text shows r, so it ends at m_RoomCount - 1 when the last torch appears.
                m_RoomCountText.text = r.ToString();

                // Centres each row around x = 0. With 10 per row and a spacing of 40, half is 5,
                // so room 0 sits at -180 and room 9 at 180.
                vNextPosition.x = -m_Spacing * vHalf + (r % m_RoomsPerRow) * m_Spacing + m_Spacing * 0.5f;
                uiSummaryTorch vCurrTorch = vAllTorches[r];
                vCurrTorch.transform.localScale = Vector3.one;
                vCurrTorch.transform.localPosition = vNextPosition;
                vCurrTorch.gameObject.SetActive(true);

                if (r == m_RoomCount - 1)
                    AudioManager.Instance.AudioEvent("Play_sfx_gui_death_token_thud");
                else
                    AudioManager.Instance.AudioEvent("Play_sfx_gui_room_token_thud");

                vThisRow--;

                // After every m_RoomsPerRow torches, the next row starts one spacing lower.
                if (vThisRow == 0)
                {
                    vThisRow = m_RoomsPerRow;
                    vNextPosition.y = (vNextPosition.y - m_Spacing);
                }

                // Real-time waits keep the reveal pace independent of Time.timeScale.
                yield return new WaitForSecondsRealtime(m_WaitPerTorch);
            }

            if (m_IsTesting)
            {
                // Testing mode waits for m_TryAgain, clears the torches and loops to rebuild them
                // with m_TestRoomCount.
                while (!m_TryAgain)
                    yield return null;

                foreach (uiSummaryTorch vT in vAllTorches)
                {
                    Destroy(vT.gameObject);
                }

                m_TryAgain = false;
            }

            yield return null;

        } while (m_IsTesting);

        m_NewRecord.gameObject.SetActive(m_IsNewRecord);

        if (m_IsNewRecord)
        {
            AudioManager.Instance.AudioEvent("Play_sfx_gui_room_number_fanfare");
            AudioManager.Instance.AudioEvent("Play_sfx_gui_new_record_cheer");
        }

        yield return new WaitForSecondsRealtime(1);

        if (m_CheckClick)
            FTKClickAnywhere.Instance.Activate(FTKInput.InputMode.SystemUI, new ContinueFSM(CloseSummary, ContinueFSM.WaitClients.Self), null, true, true);

        // IsOpen reports true only from here, after the reveal and the one-second pause.
        m_IsOpened = true;
    }

    public bool IsOpen()
    {
        return m_IsOpened;
    }

    public void CloseSummary()
    {
        m_MainPanel.gameObject.SetActive(false);

        if(m_ContinueFSM != null)
            m_ContinueFSM.Continue();
    }
}

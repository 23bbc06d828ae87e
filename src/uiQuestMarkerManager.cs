/*
 * Creates world-map UI markers: holders for a hex, with an optional timer variant, parented under
 * this object, plus quest and ping markers placed beside a given holder; boat health bars are
 * reparented here too. The instance is set by InitializeSingleton or found in the scene on first
 * Instance access.
 */
using UnityEngine;

public class uiQuestMarkerManager: MonoBehaviour, OnOffManager.ISingleton 
{
	public uiQuestMarker	m_QuestMarkPrefab;
	public uiQuestMarker	m_PingMarkerPrefab;
	public uiMarkerHolder	m_MarkerHolderPrefab;
	public uiMarkerTimer	m_MarkerTimerPrefab;
	public float			m_PingMarkerHeight;
	public CanvasGroup		m_CanvasGroup;
    static uiQuestMarkerManager gInstance;


    public static uiQuestMarkerManager Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = GameObject.FindObjectOfType<uiQuestMarkerManager>();
            }
            return gInstance;
        }
    }

    public void InitializeSingleton()
    {
        gInstance = this;
    }

	public uiQuestMarker Assign( MiniHexInfo _mhi, uiMarkerHolder _markerHolder, bool _hidden, bool _isEnabled)
	{
		uiQuestMarker qMarker = (uiQuestMarker)GameObject.Instantiate(m_QuestMarkPrefab);
		qMarker.m_RawImage.enabled = !_hidden;
		// The marker goes under the holder's parent, beside the holder, and its scale is reset
		// after reparenting.
		qMarker.transform.SetParent(_markerHolder.transform.parent, false);
		qMarker.transform.localScale = Vector3.one;
		qMarker.AddToMarkerHolder(_markerHolder);
		qMarker.gameObject.SetActive(_isEnabled);

		// With a CharacterEventListener the height is the vertical gap from the hex to the head
		// target, e.g. head at y 3 and hex at y 1 gives 2; otherwise the non-enemy height is used.
		CharacterEventListener cel = _mhi.m_AttachedObject.GetComponent<CharacterEventListener>();
		if(cel)
		{
			Vector3 dif = cel.m_TargetTopHead.position - _mhi.transform.position;
			qMarker.m_TopHeadHeight = dif.y;
		}
		else
		{
			qMarker.m_TopHeadHeight = qMarker.m_NonEnemyHeight;
		}

		return qMarker;
	}

	public uiQuestMarker Assign(uiMarkerHolder _markerHolder)
	{
		// Ping markers are always visible, keep the prefab's active state and always use the
		// non-enemy height.
		uiQuestMarker qMarker = (uiQuestMarker)GameObject.Instantiate(m_PingMarkerPrefab);
		qMarker.m_RawImage.enabled = true;
		qMarker.transform.SetParent(_markerHolder.transform.parent, false);
		qMarker.transform.localScale = Vector3.one;
		qMarker.AddToMarkerHolder(_markerHolder);
		qMarker.m_TopHeadHeight = qMarker.m_NonEnemyHeight;
		
		return qMarker;
	}

	public uiMarkerHolder CreateHolder(HexLand _hexLand, bool _timer = false)
	{
		uiMarkerHolder markerHolder = null;
		
		if (_timer)
		{
			markerHolder = (uiMarkerHolder)GameObject.Instantiate(m_MarkerTimerPrefab);	
		}
		else
		{
			markerHolder = (uiMarkerHolder)GameObject.Instantiate(m_MarkerHolderPrefab);
		}

		markerHolder.m_HexLand = _hexLand;
		// Holders are parented under this manager with unit scale, while their markers sit next to
		// them.
		markerHolder.transform.SetParent(transform, false);
		markerHolder.transform.localScale = Vector3.one;

		return markerHolder;
	}

    public void AttachBoatHealth(uiBoatHealthOW _boatHealthBar)
    {
        _boatHealthBar.transform.SetParent(transform, false);
        _boatHealthBar.transform.localScale = Vector3.one;
    }
}

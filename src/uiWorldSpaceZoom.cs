/*
 * Animates a UI panel zooming in from a tenth of its size to full size. StartZoom picks a target x
 * on the main canvas from the Center, Left or Right setting. It then runs either SimpleZoom, which
 * grows the panel in place at its starting position, or ZoomUi, which also flies it from the
 * screen position of a world object to the target. Both advance by scaled or real time over
 * FTKUI's menu zoom time and call ZoomInFinished on m_ZoomCallback when done. ZoomUi also drives
 * the RTS camera's target shift and realtime mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class uiWorldSpaceZoom : MonoBehaviour
{
    public enum ZoomTarget
    {
        Center,
        Left,
        Right
    }

    public ZoomTarget m_ZoomTarget;
    public float m_MenuShift = 0.27f;
    public float m_TargetShift = 0.27f;
    public bool m_Has1610Override = false;
    public float m_MenuShift1610;

    /// <summary>
    /// Set on each StartZoom call. When true, the zoom advances by real time and so continues even
    /// when the time scale is zero.
    /// </summary>
    [System.NonSerialized]
    bool m_UseRealTime = false;
    /// <summary>
    /// When set, enabling the object does not start a zoom; callers start it with StartZoom.
    /// </summary>
    public bool m_IgnoreEnable = false;

    public bool m_IsSimpleZoom = false;
    /// <summary>
    /// Target y used by ZoomUi when called with VerticalPos.Low.
    /// </summary>
    public float m_LowPos;

    public enum VerticalPos
    {
        High,
        Low
    }

    RectTransform m_ThisRectTransform;
    RectTransform m_CanvasRectTransform;
    Vector3 m_StartPos = new Vector3();
    Vector3 m_ZoomTargetPos = new Vector3();

    /// <summary>
    /// Cast to IWorldSpaceZoom when a zoom ends, so it is expected to implement that interface.
    /// </summary>
    public MonoBehaviour m_ZoomCallback;

    public interface IWorldSpaceZoom
    {
        void ZoomInFinished();
    }

    void Awake()
    {
        // The position at Awake is the resting position. SimpleZoom returns to it, and ZoomUi
        // keeps its y and z unless Low is requested.
        m_ThisRectTransform = GetComponent<RectTransform>();
        m_StartPos.x = m_ThisRectTransform.localPosition.x;
        m_StartPos.y = m_ThisRectTransform.localPosition.y;
        m_StartPos.z = m_ThisRectTransform.localPosition.z;
    }

    void OnEnable()
    {
        if (!m_IgnoreEnable)
        {
            StartZoom(null);
        }
    }

    public void StartZoom(GameObject _zoomFrom, VerticalPos _vp = VerticalPos.High, bool _realTime = false)
    {
        m_UseRealTime = _realTime;
        m_CanvasRectTransform = FTKUI.Instance.m_MainCanvas;
        float menuShift = m_MenuShift;
        if (m_Has1610Override && OverworldCamera.Instance.Is1610())
        {
            menuShift = m_MenuShift1610;
        }
        // Example: with a 1920-wide canvas and a shift of 0.27, Left targets x = -518.4 and Right
        // targets 518.4. The 16:10 override swaps in m_MenuShift1610.
        float xShift = m_CanvasRectTransform.rect.width * menuShift;
        switch (m_ZoomTarget)
        {
            case ZoomTarget.Center:
                m_ZoomTargetPos = Vector3.zero;
                break;
            case ZoomTarget.Left:
                m_ZoomTargetPos = new Vector3(-xShift, 0f, 0f);
                break;
            case ZoomTarget.Right:
                m_ZoomTargetPos = new Vector3(xShift, 0f, 0f);
                break;
        }

        // Activated first because Unity cannot start a coroutine on an inactive object.
        gameObject.SetActive(true);

        if (m_IsSimpleZoom)
        {
            StartCoroutine(SimpleZoom());
        }
        else
        {
            StartCoroutine(ZoomUi(_zoomFrom, _vp));
        }
    }
    System.Collections.IEnumerator SimpleZoom()
    {
        float currentTime = 0f;
        Vector3 startScale = new Vector3(0.1f, 0.1f, 0.1f);
        Vector3 pos = new Vector3();
        // SimpleZoom discards the x from StartZoom and targets the starting position.
        m_ZoomTargetPos.x = pos.x = m_StartPos.x;
        m_ZoomTargetPos.y = pos.y = m_StartPos.y;
        m_ZoomTargetPos.z = pos.z = m_StartPos.z;
        m_ThisRectTransform.localPosition = pos;
        float alpha = 0f;
        float lastTime = Time.realtimeSinceStartup;
        do
        {
            alpha = Mathf.Clamp01(currentTime / FTKUI.Instance.m_MenuZoomTime);
            Vector3 scale = Vector3.Lerp(startScale, Vector3.one, alpha);
            m_ThisRectTransform.localScale = scale;
            Vector3 p = Vector3.Lerp(pos, m_ZoomTargetPos, alpha);
           

            // Real time is measured between frames from realtimeSinceStartup, which ignores the
            // time scale; otherwise scaled deltaTime is used.
            if (m_UseRealTime)
            {
                currentTime += Time.realtimeSinceStartup - lastTime;
                lastTime = Time.realtimeSinceStartup;
            }
            else
            {
                currentTime += Time.deltaTime;
            }

            yield return null;
        } while (currentTime < FTKUI.Instance.m_MenuZoomTime);

        Vector3 pp = m_ZoomTargetPos;
        m_ThisRectTransform.localScale = Vector3.one;
        if (m_ZoomCallback)
        {
            IWorldSpaceZoom iWsZ = (IWorldSpaceZoom)m_ZoomCallback;
            if (iWsZ != null)
            {
                iWsZ.ZoomInFinished();
            }
        }
    }

    System.Collections.IEnumerator ZoomUi(GameObject _zoomFrom, VerticalPos _vp)
    {
        bool execute = true;

        // Without a source object, the zoom starts from the spectator, else the current character,
        // else the game's start POI. With none of these, nothing is animated and no callback is
        // made.
        if (!_zoomFrom)
        {
            if (GameFlow.Instance.m_SpectatorMode)
            {
                _zoomFrom = GameFlow.Instance.m_SpectatorCow.gameObject;
            }
            else if (GameLogic.Instance.GetCurrentCOW())
            {
                _zoomFrom = GameLogic.Instance.GetCurrentCOW().gameObject;
            }
            else if (GameLogic.Instance.GetGameDef() != null && GameLogic.Instance.GetGameDef().GetStartGamePOI_MCOnly())
            {
                _zoomFrom = GameLogic.Instance.GetGameDef().GetStartGamePOI_MCOnly().gameObject;
            }

            if (!_zoomFrom)
            {
                execute = false;
            }
        }

        if (execute)
        {
            Vector3 ZoomFromVieweportSpace = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(_zoomFrom.transform.position);
            // Converts viewport to canvas space: a viewport x of 0.75 gives (0.75 - 0.5) * 2 =
            // 0.5, and times half of a 1920-wide canvas that is 480 from the center.
            float canvasSpace = (ZoomFromVieweportSpace.x - 0.5f) * 2f; // [-1, 1]
            canvasSpace *= FTKUI.Instance.m_MainCanvas.rect.width * 0.5f;

            float canvasSpaceY = (ZoomFromVieweportSpace.y - 0.5f) * 2f;
            canvasSpaceY *= FTKUI.Instance.m_MainCanvas.rect.height * 0.5f;
            
            float currentTime = 0f;
            Vector3 startScale = new Vector3(0.1f, 0.1f, 0.1f);
            Vector3 pos = new Vector3();
            pos.x = canvasSpace;
            // The target y is the starting y, or m_LowPos for Low, while the panel itself starts
            // at the source's canvas y.
            m_ZoomTargetPos.y = pos.y = m_StartPos.y;
            if(_vp == VerticalPos.Low)
            {
                m_ZoomTargetPos.y = pos.y = m_LowPos;
            }
            m_ZoomTargetPos.z = pos.z = m_StartPos.z;
            pos.y = canvasSpaceY;
            m_ThisRectTransform.localPosition = pos;
            float alpha = 0f;
            // Tells the RTS camera to apply this panel's target shift in full.
            RtsCamera.Instance.m_TargetShift = m_TargetShift;
            RtsCamera.Instance.m_TargetShiftAlpha = 1f;

            float lastTime = Time.realtimeSinceStartup;

            if (m_UseRealTime)
            {
                RtsCamera.Instance.m_IsRealtimeMode = m_UseRealTime;
            }

            do
            {
                alpha = Mathf.Clamp01(currentTime / FTKUI.Instance.m_MenuZoomTime);
                Vector3 scale = Vector3.Lerp(startScale, Vector3.one, alpha);
                m_ThisRectTransform.localScale = scale;
                Vector3 p = Vector3.Lerp(pos, m_ZoomTargetPos, alpha);
                m_ThisRectTransform.localPosition = p;

                if(m_UseRealTime)
                {
                    float dt = Time.realtimeSinceStartup - lastTime;
                    currentTime += dt;
                    lastTime = Time.realtimeSinceStartup;
                    // In realtime mode the camera gets the same real delta each frame.
                    RtsCamera.Instance.m_RealTimeDeltaTime = dt;
                }
                else
                {
                    currentTime += Time.deltaTime;
                }

                yield return null;
            } while (currentTime < FTKUI.Instance.m_MenuZoomTime);

            // Snaps to the exact target and full size, since the last lerp ran with alpha still
            // below 1.
            Vector3 pp = m_ZoomTargetPos;
            m_ThisRectTransform.localPosition = pp;
            m_ThisRectTransform.localScale = Vector3.one;
            // The camera always leaves realtime mode when a zoom finishes.
            RtsCamera.Instance.m_IsRealtimeMode = false;

            if (m_ZoomCallback)
            {
                IWorldSpaceZoom iWsZ = (IWorldSpaceZoom)m_ZoomCallback;
                if (iWsZ != null)
                {
                    iWsZ.ZoomInFinished();
                }
            }
        }
    }
}

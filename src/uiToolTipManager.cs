/*
 * Runs the single shared tooltip. Pointer and controller callbacks choose an IToolTipInfo and arm
 * timers, and Update shows, repositions or hides the panel from those timers. A pointer enter
 * waits m_DelayTime before showing, after which the panel follows the mouse each frame; a pointer
 * exit waits m_ExitDelayTime before hiding. Controller tooltips use fixed mode, which places the
 * panel at the source's offset position instead of the mouse. Show fills the text, picks the
 * position and clamps the panel horizontally inside the main canvas.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class uiToolTipManager : MonoBehaviour
{
    private static uiToolTipManager guiToolTip = null;

    public Transform m_ToolTip;
    public Text m_Text;
    public Text m_DetailText;

    public float m_DelayTime = 0.3f;
    public float m_ExitDelayTime = 1f;

    private float m_Timer;
    private float m_CloseTimer;
    private bool m_StartClosing;
    private Vector2 m_ShowPos;
    /// <summary>
    /// While set, Update still hides a tooltip that stops wanting to be shown, but skips both
    /// timers.
    /// </summary>
    private bool m_DontClose;
    private RectTransform m_DetailTextRectTransform;

    public IToolTipInfo m_CurrentToolTip;

    public Image m_DetailFrameImage;
    public Image m_Image;

    /// <summary>
    /// Set to true by ShowControllerTooltip and to false by a pointer enter. It decides whether
    /// Show anchors the panel to the source or to the mouse.
    /// </summary>
    private bool m_FixedMode;

    public static uiToolTipManager Instance
    {
        get
        {
            if (guiToolTip == null)
                guiToolTip = FindObjectOfType<uiToolTipManager>();

            return guiToolTip;
        }
    }

    private void Awake()
    {
        m_DetailTextRectTransform = m_DetailText.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_CurrentToolTip != null)
        {
            // The source can cancel itself at any time; this hides the panel at once without
            // waiting for the exit delay.
            if (!m_CurrentToolTip.IsShowToolTip())
            {
                m_ToolTip.gameObject.SetActive(false);
                m_CloseTimer = 0;
                m_CurrentToolTip = null;
                return;
            }
        }

        if (m_DontClose)
            return;

        if (m_StartClosing)
        {
            m_CloseTimer -= Time.deltaTime;
            // Once the exit delay runs out, the panel hides and the current tooltip is cleared.
            // m_StartClosing stays set until the next accepted enter.
            if (m_CloseTimer <= 0.0f)
            {
                if (m_ToolTip.gameObject.activeSelf)
                    m_ToolTip.gameObject.SetActive(false);
                m_CurrentToolTip = null;
            }
        }
        else
        {
            // While hidden, the enter delay counts down. Once visible, Show runs every frame, so
            // the panel keeps tracking the mouse and the current text.
            if (!m_ToolTip.gameObject.activeSelf)
            {
                m_Timer -= Time.deltaTime;
                if (m_Timer <= 0.0f && m_CurrentToolTip != null)
                {
                    Show(m_ShowPos, m_CurrentToolTip);
                }
            }
            else
            {
                if (m_CurrentToolTip != null)
                {
                    Show(m_ShowPos, m_CurrentToolTip);
                }
            }
        }
    }

    void Show(Vector2 _spos, IToolTipInfo _tt)
    {
        if (FTKHub.Instance.IsAllController())
            return;

        RectTransform vRT = GetComponent<RectTransform>();
        RectTransform vRoot = _tt.GetRectTransform();

        m_ToolTip.gameObject.SetActive(true);
        m_Text.text = _tt.GetToolTip();

        string vMoreInfo = _tt.GetMoreToolTip();
        if (string.IsNullOrEmpty(vMoreInfo))
        {
            m_DetailText.gameObject.SetActive(false);
            m_DetailFrameImage.enabled = false;
        }
        else
        {
            m_DetailText.text = vMoreInfo;
            m_DetailText.gameObject.SetActive(true);
            m_DetailFrameImage.enabled = true;
        }

        Vector3[] corners = new Vector3[4];
        vRoot.GetWorldCorners(corners);
        Vector3 vRootPos = Vector3.zero;
        float vOrigRootY = 0;
        float vOrigRootX = 0;

        // Averages the four corner x values to get the source's horizontal centre, and keeps the
        // highest corner y (not below 0) as the vertical anchor.
        foreach (Vector3 v3 in corners)
        {
            vRootPos.x += v3.x;
            vRootPos.y = Mathf.Max(vRootPos.y, v3.y);
            vOrigRootY += vRootPos.y;
        }

        vRootPos.x *= 0.25f;
        vOrigRootX = vRootPos.x;
        vOrigRootY = vOrigRootY * 0.25f;

        Vector2 vOffset = _tt.GetToolTipOffset();

        // Offsets are in canvas units and are scaled to screen pixels. For example, an offset of
        // 10 on a 960-wide canvas with a 1920-pixel screen moves 20 pixels.
        vRootPos.x = vRootPos.x + vOffset.x * (Screen.width / FTKUI.Instance.m_MainCanvas.rect.width);
        vRootPos.y = vRootPos.y + vOffset.y * (Screen.height / FTKUI.Instance.m_MainCanvas.rect.height);

        // vResult is the shift from the source's averaged reference point to the offset anchor,
        // and the non-fixed modes apply it around the mouse.
        Vector2 vResult = new Vector2(vRootPos.x, vRootPos.y) - new Vector2(vOrigRootX, vOrigRootY);

        if (m_FixedMode)
        {
            vRT.position = vRootPos;
        }
        else
        {
            if (_tt.IsFollowHoriz())
            {
                Vector3 vNewP = Input.mousePosition + new Vector3(vResult.x, vResult.y, 0);
                // Horizontal-follow tooltips take x from the mouse but y from the source's anchor.
                vNewP.y = vRootPos.y;
                vRT.position = vNewP;
            }
            else
            {
                vRT.position = Input.mousePosition + new Vector3(vResult.x, vResult.y, 0);
            }
        }

        // The clamp uses half the detail text's width as the panel's half-width, and half the main
        // canvas width as the wall. With a wall of 960, x at 900 and a half-width of 150, the
        // right edge of 1050 is pulled back by 90 to x 810.
        float vExtentWidth = m_DetailTextRectTransform.sizeDelta.x * 0.5f;
        float vLeft = vRT.localPosition.x - vExtentWidth;
        float vRight = vRT.localPosition.x + vExtentWidth;
        float vWall = FTKUI.Instance.m_MainCanvas.rect.width * 0.5f;

        if (vLeft < -vWall)
        {
            Vector3 vPos = vRT.localPosition;
            vPos.x += (-vWall - vLeft);
            vRT.localPosition = vPos;
        }
        if (vRight > vWall)
        {
            Vector3 vPos = vRT.localPosition;
            vPos.x -= (vRight - vWall);
            vRT.localPosition = vPos;
        }

        vRT.localScale = Vector3.one;
    }

    public void ShowControllerTooltip(IToolTipInfo _tt)
    {
        m_FixedMode = true;

        if (FTKInput.Instance.m_WaitingForPopup)
            return;

        bool vShowNext = false;

        // Every branch ends with vShowNext true. The only difference is that switching away from a
        // visible tooltip hides it first, so the new one waits its full delay.
        if (_tt != m_CurrentToolTip)
        {
            if (m_CurrentToolTip != null)
            {
                if (m_ToolTip.gameObject.activeSelf)
                {
                    m_ToolTip.gameObject.SetActive(false);
                    vShowNext = true;
                }
                else
                {
                    vShowNext = true;
                }
            }
            else
            {
                vShowNext = true;
            }
        }
        else
        {
            vShowNext = true;
        }

        // Arms the enter delay using the controller sprite from GetSprite; mouse entries use
        // GetMouseSprite instead.
        if (vShowNext && _tt.IsShowToolTip())
        {
            m_Timer = m_DelayTime;
            m_CurrentToolTip = _tt;
            m_StartClosing = false;

            Sprite vToolTipSprite = _tt.GetSprite();
            if (vToolTipSprite == null)
            {
                m_Image.gameObject.SetActive(false);
            }
            else
            {
                m_Image.sprite = vToolTipSprite;
                m_Image.gameObject.SetActive(true);
            }
        }
    }

    public void ClientOnPointerEnter(IToolTipInfo _tt, PointerEventData eventData)
    {
        m_ShowPos = eventData.position;
        m_FixedMode = false;

        // The position and mode are recorded even when a popup blocks the tooltip.
        if (FTKInput.Instance.m_WaitingForPopup)
            return;

        bool vShowToolTip = true;

        // For focus tooltips, the linked POI or battle button is selected if it is interactable
        // and not already selected. A non-interactable button suppresses the tooltip.
        if(_tt.IsFocus())
        {
            uiPoiButton vPoiButton = _tt.GetPoiButton();
            if (vPoiButton)
            {
                if (vPoiButton.m_UnitySelectable.interactable)
                {
                    if (vPoiButton != FTKInput.GetSelectable())
                        vPoiButton.OnSelect();
                }
                else
                {
                    vShowToolTip = false;
                }
            }
            else
            {
                uiBattleButton vBattleButton = _tt.GetBattleButton();
                if (vBattleButton)
                {
                    if (vBattleButton.m_UnitySelectable.interactable)
                    {
                        if (vBattleButton != FTKInput.GetSelectable())
                            vBattleButton.OnSelect();
                    }
                    else
                    {
                        vShowToolTip = false;
                    }
                }
            }
        }

        if(_tt.IsShowToolTip())
        {
            if (vShowToolTip)
            {
                m_ShowPos = eventData.position;
                m_Timer = m_DelayTime;
                m_CurrentToolTip = _tt;
                m_StartClosing = false;

                Sprite vToolTipSprite = _tt.GetMouseSprite();
                if (vToolTipSprite == null)
                {
                    m_Image.gameObject.SetActive(false);
                }
                else
                {
                    m_Image.sprite = vToolTipSprite;
                    m_Image.gameObject.SetActive(true);
                }
            }
        }
    }

    public void ClientOnPointerExit(IToolTipInfo _tt, PointerEventData eventData)
    {
        m_CloseTimer = m_ExitDelayTime;
        // Only starts the exit delay. A later enter that passes its checks clears m_StartClosing
        // before the delay expires.
        m_StartClosing = true;
    }

    public void OnMoreInfoClick()
    {
        ContinueFSM vCFSM = null;
        // When the movement FSM is in its Tracking state, the more-info menu gets a ContinueFSM
        // aimed at that FSM's Continue event; otherwise it gets none.
        if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
            vCFSM = new ContinueFSM(Movement.Instance.m_MovementFSM.Fsm, "Continue", ContinueFSM.WaitClients.Self);

        uiMoreInfoMenu.Instance.InitializeMessage(m_CurrentToolTip.GetToolTip(), true, m_CurrentToolTip.GetMoreToolTip(), vCFSM, 0.1f);
    }

    public void CloseToolTip()
    {
        // Clears the hold, sets a zero close timer and hides the panel at once, leaving no current
        // tooltip for Update to show again.
        m_DontClose = false;
        m_StartClosing = true;
        m_CloseTimer = 0.0f;

        m_CurrentToolTip = null;
        m_ToolTip.gameObject.SetActive(false);
    }
}

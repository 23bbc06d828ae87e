/*
 * Hides the system cursor after m_HideMouseTime seconds without mouse activity, and shows it again
 * on any movement, held mouse button or controller cursor mode. Update compares the mouse position
 * with the previous frame's value and sets m_MouseMoved for that frame only.
 */
using UnityEngine;

public class MouseVisibility : MonoBehaviour
{
    private static MouseVisibility gInstance = null;
    public float m_HideMouseTime = 5f;
    private float m_Timer;

    private Vector2 m_MousePos;
    [System.NonSerialized]
    public bool m_MouseMoved;

    public static MouseVisibility Instance
    {
        get
        {
            if (gInstance == null)
                gInstance = FindObjectOfType<MouseVisibility>();

            return gInstance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        m_MousePos = Input.mousePosition;
        m_Timer = m_HideMouseTime;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 vNewPos = Input.mousePosition;

        // Any of these counts as activity: it refills the timer and turns mouse input back on in
        // the input module.
        if (FTKInput.Instance.m_ControllerCursorMode || Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2) || m_MousePos.x != vNewPos.x || m_MousePos.y != vNewPos.y)
        {
            m_MouseMoved = true;
            m_Timer = m_HideMouseTime;

            if (!Cursor.visible)
                Cursor.visible = true;

            FTKInput.Instance.m_StandaloneInputModule.allowMouseInput = true;
        }
        else
        {
            m_MouseMoved = false;

            // With the default of 5 seconds, the cursor hides on the first idle frame after 5
            // seconds of unbroken stillness.
            m_Timer -= Time.deltaTime;
            if (m_Timer <= 0)
            {
                if (Cursor.visible)
                    Cursor.visible = false;
            }
        }

        m_MousePos = vNewPos;
    }

    public void ShowMouseCursor(bool _v)
    {
        Cursor.visible = _v;
    }

    public bool IsMouseVisible()
    {
        return Cursor.visible;
    }
}

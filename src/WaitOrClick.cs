/*
 * Yield instruction that ends when the given time has passed or a click or FTKInput button press
 * is seen. It records in m_Clicked whether the last check saw one, so the caller can tell which
 * ended the wait.
 */
using UnityEngine;

internal class WaitOrClick : CustomYieldInstruction
{
    private bool m_IsRealTime;
    private float m_Time;
    private float m_StartTime;

    public bool m_Clicked;

    public WaitOrClick(float _sec, bool _realtime)
    {
        m_IsRealTime = _realtime;
        m_Time = _sec;

        if (m_IsRealTime)
            m_StartTime = Time.realtimeSinceStartup;
        else
            m_StartTime = Time.time;
    }

    public static bool CheckClicked()
    {
        // Mouse button 0 is tested as held, so a press that is still down when the wait starts
        // ends it at the first check.
        return Input.GetMouseButton(0) || FTKInput.Instance.GetAnyButtonDown();
    }

    public override bool keepWaiting
    {
        get
        {
            m_Clicked = CheckClicked();

            if (m_IsRealTime)
                return (Time.realtimeSinceStartup - m_StartTime) < m_Time && !m_Clicked;
            else
                return (Time.time - m_StartTime) < m_Time && !m_Clicked;

        }
    }
}

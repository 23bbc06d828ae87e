/*
 * Sets the time of day when a new round begins. The first new round seen hard-sets it from the
 * round count, and every later one calls SetTimeOfDay.
 */
using UnityEngine;

public class DayManager : MonoBehaviour {
    public bool m_IsTimeLapseMovie;
    public float m_TimeLapseRoundTime;
    [System.NonSerialized]
    public bool m_FirstTime = true;

    public void UpdateTurn(bool _isNewRound) {
        if (_isNewRound) {
            if (m_FirstTime) {
                // For example, round 7 with 3 rounds per day gives phase 1.
                FTKHub.Instance.m_TimeOfDayProperties.HardSetTimeOfDay(GameFlow.Instance.m_RoundCount % GameFlow.Instance.RoundsPerDay);
                m_FirstTime = false;
            }
            else {
                FTKHub.Instance.m_TimeOfDayProperties.SetTimeOfDay();
            }
        }
    }

}

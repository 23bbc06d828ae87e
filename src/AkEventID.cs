/// <summary>
/// Serializable holder of a sound event ID and a work-unit path string.
/// </summary>
[System.Serializable]
public class AkEventID
{
    public string m_WorkUnitPath;
    public int m_EventID;
}

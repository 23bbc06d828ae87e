using System.Collections.Generic;
using UnityEngine;

namespace FTKLog
{
    // Keeps a static entry and the latest entries, at most m_MaxEntries of them; events go to the
    // newest entry, or to the static one while there is none.
    public class GameLogger
    {
        uint m_MaxEntries;
        StaticLogEntry m_StaticLog = new StaticLogEntry(LogGroup.Encounter);
        List<GameLogEntryBase> m_Entries = new List<GameLogEntryBase>();

        public GameLogger(uint _maxEntries)
        {
            m_MaxEntries = _maxEntries;
        }

        public void AddToStaticLog(string _event)
        {
            m_StaticLog.AddEvent(_event);
        }

        public void AddNewLogEntry(GameLogEntryBase _entry)
        {
            if (m_Entries.Count > 0)
                m_Entries[m_Entries.Count - 1].CompleteLogEntry();
            m_Entries.Add(_entry);
            if (m_Entries.Count > m_MaxEntries)
                m_Entries.RemoveAt(0);
        }

        public void AddEventToActiveLogEntry(string _event)
        {
            (m_Entries.Count > 0 ? m_Entries[m_Entries.Count - 1] : m_StaticLog).AddEvent(_event);
        }

        public void PrintLogToOutput()
        {
            Debug.Log(m_StaticLog.ToString());
            foreach (GameLogEntryBase _entry in m_Entries)
                Debug.Log(_entry.ToString());
        }
    }
}

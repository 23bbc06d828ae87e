using System.Collections.Generic;

namespace FTKLog
{
    // One entry of a game log: its group and the events added to it until it is completed.
    public abstract class GameLogEntryBase
    {
        protected LogGroup m_Group;
        protected List<string> m_Events = new List<string>();
        protected bool m_Completed;

        protected GameLogEntryBase(LogGroup _group)
        {
            m_Group = _group;
        }

        public void AddEvent(string _event)
        {
            if (!m_Completed)
                m_Events.Add(_event);
        }

        public virtual void CompleteLogEntry()
        {
            m_Completed = true;
        }

        public override string ToString()
        {
            return m_Group + ": " + string.Join("\n  ", m_Events);
        }
    }
}

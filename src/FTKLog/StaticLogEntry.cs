/*
 * A sealed log entry type that adds no behaviour of its own: its constructor and CompleteLogEntry
 * only forward to GameLogEntryBase.
 */
namespace FTKLog
{
    public sealed class StaticLogEntry : GameLogEntryBase
    {
        public StaticLogEntry(LogGroup _group)
            : base(_group)
        {
        }

        public override void CompleteLogEntry()
        {
            base.CompleteLogEntry();
        }
    }
}

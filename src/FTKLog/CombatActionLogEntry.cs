namespace FTKLog
{
    // Log entry of one combat action.
    public sealed class CombatActionLogEntry : GameLogEntryBase
    {
        public CombatActionLogEntry(LogGroup _group)
            : base(_group)
        {
        }
    }
}

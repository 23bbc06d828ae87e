/// <summary>
/// Base of the managers under GameLogic. The master client initializes them once per game and
/// updates them in order before every turn; the GameObject's name keys a manager's saved state.
/// </summary>
public abstract class GameLogicManagerBase : FTKNetworkMC
{
    public abstract void InitializeMC(GameDefinition _gameDef, bool _isLoadGame);

    /// <summary>
    /// _isNewRound is true before the first turn of each round, the game's first turn included.
    /// </summary>
    public abstract void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound);
}

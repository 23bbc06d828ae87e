/// <summary>
/// A rule override that a game stage or quest switches on while it runs. The game definition keeps
/// the active ones, and the rules it changes look them up by type (GetActiveGameState).
/// </summary>
public abstract class GameStateBase
{
	public abstract void ActivateGameState(bool pResumeGame);

	public abstract void DeactivateGameState();
}

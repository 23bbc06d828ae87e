/// <summary>
/// Holds the global weather while active; WeatherManager applies it each turn in place of its own
/// weather rolls.
/// </summary>
public class GameStateWeather : GameStateBase
{
	public WeatherManager.GlobalWeatherType m_GlobalWeather;

	public override void ActivateGameState(bool pResumeGame)
	{
	}

	public override void DeactivateGameState()
	{
	}
}

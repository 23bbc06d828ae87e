/// <summary>
/// An action run through its single method, Call, which takes nothing.
/// </summary>
public interface ISessionEvent
{
	void Call();
}

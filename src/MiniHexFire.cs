/// <summary>
/// A hazard whose behaviour is entirely MiniHexHazard's; only its type differs.
/// </summary>
public class MiniHexFire : MiniHexHazard
{
}

// Stand-in for Steamworks.NET's SteamManager: Steam never initializes here (a test may set Initialized).
public class SteamManager
{
	public static bool Initialized { get; set; }
}

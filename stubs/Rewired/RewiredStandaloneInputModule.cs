// Stand-in for Rewired's UI input module: it keeps whether mouse input reaches the UI.
namespace Rewired.Integration.UnityUI
{
	public class RewiredStandaloneInputModule : UnityEngine.MonoBehaviour
	{
		public bool allowMouseInput { get; set; } = true;
	}
}

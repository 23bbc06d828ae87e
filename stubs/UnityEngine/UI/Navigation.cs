// Stand-in for the engine's UI Navigation: where each direction moves the selection from a Selectable.
namespace UnityEngine.UI
{
	public struct Navigation
	{
		public enum Mode { None = 0, Automatic = 3, Explicit = 4 }

		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
	}
}

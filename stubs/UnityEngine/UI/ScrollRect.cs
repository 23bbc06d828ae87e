// Stand-in for the engine's ScrollRect: a marker component; nothing scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour { }
}

// Stand-in for the engine's TooltipAttribute.
using System;

namespace UnityEngine
{
	public class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}
}

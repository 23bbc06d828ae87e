// Stand-in for the engine's RangeAttribute.
using System;

namespace UnityEngine
{
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
}

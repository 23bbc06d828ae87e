// Stand-in for the engine's HideInInspector.
using System;

namespace UnityEngine
{
	public sealed class HideInInspector : Attribute { }
}

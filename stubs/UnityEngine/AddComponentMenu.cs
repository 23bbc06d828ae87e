// Stand-in for the engine's AddComponentMenu.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public string componentMenu { get; }
		public AddComponentMenu(string menuName) { componentMenu = menuName; }
	}
}

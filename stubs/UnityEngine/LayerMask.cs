// Stand-in for the engine's LayerMask: the engine's built-in layers, and each other name gets the next free user layer when first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			int i = s_Names.IndexOf(layerName);
			if (i >= 0 || string.IsNullOrEmpty(layerName)) return i;
			if (s_Names.Count == 32) return -1;
			s_Names.Add(layerName);
			return s_Names.Count - 1;
		}
	}
}

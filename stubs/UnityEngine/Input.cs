// Stand-in for the engine's Input: nothing is pressed unless the host sets it (SetKey, mousePosition).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, float> s_ChangedAt = new Dictionary<KeyCode, float>();

		public static Vector3 mousePosition { get; set; }

		// A press or release counts as "down"/"up" during the first frame that asks about it.
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed ? s_Held.Add(key) : s_Held.Remove(key)) s_ChangedAt[key] = float.NaN;
		}

		static bool ChangedThisFrame(KeyCode key)
		{
			if (!s_ChangedAt.TryGetValue(key, out float at)) return false;
			if (float.IsNaN(at)) s_ChangedAt[key] = at = Time.realtimeSinceStartup;
			return at == Time.realtimeSinceStartup;
		}

		public static bool GetKeyDown(KeyCode key) { return s_Held.Contains(key) && ChangedThisFrame(key); }
		public static bool GetMouseButton(int button) { return s_Held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return !s_Held.Contains(KeyCode.Mouse0 + button) && ChangedThisFrame(KeyCode.Mouse0 + button); }
		public static float GetAxis(string axisName) { return 0f; }
	}
}

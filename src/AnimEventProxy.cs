using System.Collections.Generic;
using UnityEngine;

// Added beside an Animator so code can hook its clip events: a clip event calls AnimEvent with the event's name.
public class AnimEventProxy : MonoBehaviour
{
	public Dictionary<string, System.Action> m_Events = new Dictionary<string, System.Action>();

	public void AnimEvent(string _name)
	{
		System.Action action;
		if (m_Events.TryGetValue(_name, out action))
		{
			action();
		}
	}
}

// Stand-in for PlayMaker's Fsm and FsmEventTarget.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	// The state graph is scene data and is not here: events sent to an Fsm are recorded in
	// SentEvents and logged with the FSM's name (after its object's) for the host to act on (a step
	// of the graph the host plays goes in OnEvent), and the host sets ActiveStateName and the sub FSMs.
	[Serializable]
	public class Fsm
	{
		public string Name = "";
		public bool Active = true;
		public string ActiveStateName = "";
		public FsmVariables Variables = new FsmVariables();
		public List<Fsm> SubFsmList = new List<Fsm>();
		public List<string> SentEvents = new List<string>();
		[NonSerialized] public MonoBehaviour Owner;
		[NonSerialized] public Action<string> OnEvent;

		public void Event(string fsmEventName)
		{
			SentEvents.Add(fsmEventName);
			Debug.Log("[FSM] " + ((Owner != null ? Owner.name + " " : "") + Name).Trim() + ": " + fsmEventName);
			OnEvent?.Invoke(fsmEventName);
		}

		public void Event(FsmEventTarget eventTarget, string fsmEventName)
		{
			Event(fsmEventName);
			if (eventTarget.target == FsmEventTarget.EventTarget.BroadcastAll)
			{
				foreach (Fsm sub in SubFsmList)
				{
					sub.Event(eventTarget, fsmEventName);
				}
			}
		}
	}

	[Serializable]
	public class FsmEventTarget
	{
		public enum EventTarget { Self, FSMComponent, BroadcastAll }

		public EventTarget target;
	}
}

// Stand-in for PlayMaker's PlayMakerFSM component.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	[SerializeField]
	Fsm fsm = new Fsm();

	public Fsm Fsm { get { fsm.Owner = this; return fsm; } }
	public string FsmName { get => fsm.Name; set => fsm.Name = value; }
	public FsmVariables FsmVariables => fsm.Variables;
	public string ActiveStateName => fsm.ActiveStateName;

	// The host (its console) takes the graph to the state that the graph would reach.
	public void SetState(string stateName)
	{
		fsm.ActiveStateName = stateName;
	}

	public void SendEvent(string eventName)
	{
		Fsm.Event(eventName);
	}
}

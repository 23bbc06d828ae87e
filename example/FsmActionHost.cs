// The host's part of a PlayMaker state: builds one of the game's FSM actions on a new FSM, binds
// its fields to the FSM's variables of the same names, sets the row id, enters the state and
// prints the output variables, e.g. "PlayMaker.FsmActionHost.Enter Get_enemyCombat banditA".
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

public class FsmActionHost : MonoBehaviour
{
	public string Enter(string _action, string _id)
	{
		Fsm fsm = new Fsm { Name = _action };
		FsmStateAction action = (FsmStateAction)System.Activator.CreateInstance(typeof(GameStart).Assembly.GetType("HutongGames.PlayMaker.Actions." + _action));
		action.Reset();
		FieldInfo[] fields = action.GetType().GetFields().Where(f => typeof(NamedVariable).IsAssignableFrom(f.FieldType)).ToArray();
		foreach (FieldInfo f in fields)
			f.SetValue(action, typeof(FsmVariables).GetMethod("Get" + f.FieldType.Name).Invoke(fsm.Variables, new object[] { f.Name }));
		fsm.Variables.GetFsmGameObject("databaseObj").Value = GridEditor.TableManager.Instance.gameObject;
		fsm.Variables.GetFsmString("rowName").Value = _id;
		action.OnEnter();
		return (action.Finished ? "finished" : "running") + string.Join("", fields.Where(f => !f.IsDefined(typeof(RequiredFieldAttribute))).Select(f => " " + f.Name + "=" + ((dynamic)f.GetValue(action)).Value));
	}
}

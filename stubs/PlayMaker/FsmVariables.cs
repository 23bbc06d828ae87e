// Stand-in for PlayMaker's FsmVariables and its named variable types.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	[Serializable]
	public class NamedVariable
	{
		public string Name = "";
	}

	[Serializable]
	public class FsmVar<T> : NamedVariable
	{
		public T Value;

		public override string ToString() { return Value?.ToString() ?? ""; }
	}

	[Serializable] public class FsmString : FsmVar<string> { public FsmString() { Value = ""; } }
	[Serializable] public class FsmInt : FsmVar<int> { }
	[Serializable] public class FsmFloat : FsmVar<float> { }
	[Serializable] public class FsmBool : FsmVar<bool> { }
	[Serializable] public class FsmGameObject : FsmVar<GameObject> { }
	[Serializable] public class FsmObject : FsmVar<UnityEngine.Object> { }

	// Variables are found by name and type; one not yet there is created, so the game can set it
	// and FSMs (or the host) read it back.
	[Serializable]
	public class FsmVariables
	{
		public static FsmVariables GlobalVariables { get; } = new FsmVariables();

		[SerializeField]
		List<NamedVariable> m_Variables = new List<NamedVariable>();

		public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
		public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
		public FsmObject GetFsmObject(string name) { return Get<FsmObject>(name); }

		T Get<T>(string name) where T : NamedVariable, new()
		{
			T v = (T)m_Variables.Find(x => x is T && x.Name == name);
			if (v == null)
			{
				v = new T { Name = name };
				m_Variables.Add(v);
			}
			return v;
		}

		// Its variables by name with their values, as the console shows them.
		public override string ToString() { return string.Join(" ", m_Variables.ConvertAll(v => v.Name + "=" + v)); }
	}
}

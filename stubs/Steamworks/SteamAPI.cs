// Stand-in for Steamworks.NET's SteamAPI: no Steam client runs here; RunCallbacks hands the queued results to the registered callbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		static readonly Queue<Action> s_Pending = new Queue<Action>();

		internal static void Post<T>(T result) { s_Pending.Enqueue(() => Callback<T>.Dispatch(result)); }

		public static void RunCallbacks()
		{
			while (s_Pending.Count > 0)
				s_Pending.Dequeue()();
		}
	}

	public sealed class Callback<T> : IDisposable
	{
		public delegate void DispatchDelegate(T param);

		static readonly List<Callback<T>> s_Registered = new List<Callback<T>>();
		readonly DispatchDelegate m_Func;

		Callback(DispatchDelegate func) { m_Func = func; s_Registered.Add(this); }

		public static Callback<T> Create(DispatchDelegate func) => new Callback<T>(func);

		public void Dispose() { s_Registered.Remove(this); }

		internal static void Dispatch(T result)
		{
			foreach (Callback<T> c in s_Registered.ToArray())
				c.m_Func(result);
		}
	}
}

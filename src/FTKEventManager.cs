/*
 * Keeps a fixed set of named events, each with its own numbered handlers, and runs the handlers
 * when an event is raised by name. Event names are upper-cased when stored and when looked up, so
 * case does not matter. The dispatch method is private: the constructor hands it back through a
 * ref delegate, and that delegate is the only way to raise an event. RegisterEvent returns an id
 * from a counter shared by all events, UnregisterEventById removes a handler by that id, and the
 * EventPayload given to each handler carries the same id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTKEventManager
{
	public FTKEventManager(List<string> _eventNames, ref FTKEventManager.DCallEventsByName _dCallEventsByName)
	{
		// Any name that appears twice in _eventNames, even with different case, makes
		// Dictionary.Add throw.
		_dCallEventsByName = new FTKEventManager.DCallEventsByName(this.CallEventsByName);
		foreach (string eventName in _eventNames)
		{
			this.m_Events.Add(eventName.ToUpper(), null);
		}
	}

	public int RegisterEvent(string _eventName, Action<FTKEventManager.EventPayload> _event)
	{
		string eventName = _eventName.ToUpper();
		if (!this.m_Events.ContainsKey(eventName))
		{
			throw new Exception("[FTKEventManager.RegisterEvent] The supplied eventName: " + eventName + " is not a valid event");
		}
		if (_event == null)
		{
			throw new Exception("[FTKEventManager.RegisterEvent] The supplied event cannot be null");
		}
		if (this.m_Events[eventName] == null)
		{
			this.m_Events[eventName] = new Dictionary<int, Action<FTKEventManager.EventPayload>>();
		}
		// The counter starts at -1, so the first id is 0. Because every event draws from the same
		// counter, an id is unique across all events.
		this.m_eventId++;
		this.m_Events[eventName].Add(this.m_eventId, _event);
		return this.m_eventId;
	}

	public void UnregisterEventById(int _eventId)
	{
		// Scans every event because only the id is known. An id that is not registered is ignored.
		string foundName = null;
		foreach (string eventName in this.m_Events.Keys)
		{
			if (this.m_Events[eventName] != null && this.m_Events[eventName].ContainsKey(_eventId))
			{
				foundName = eventName;
				break;
			}
		}
		if (foundName != null)
		{
			this.m_Events[foundName].Remove(_eventId);
		}
	}

	private void CallEventsByName(string _eventName, object _parameters)
	{
		string eventName = _eventName.ToUpper();
		// Handlers run from a copy, so a handler can register or unregister handlers during the
		// call without breaking this loop.
		Dictionary<int, Action<FTKEventManager.EventPayload>> eventsCopy = new Dictionary<int, Action<FTKEventManager.EventPayload>>();
		if (this.m_Events.ContainsKey(eventName) && this.m_Events[eventName] != null)
		{
			foreach (int key in this.m_Events[eventName].Keys)
			{
				eventsCopy.Add(key, this.m_Events[eventName][key]);
			}
		}
		foreach (int eventId in eventsCopy.Keys)
		{
			Action<FTKEventManager.EventPayload> action = eventsCopy[eventId];
			object target = action.Target;
			// A handler whose target is null or is a destroyed Unity object (Equals(null) is true)
			// is unregistered instead of called.
			if (target == null || (target is UnityEngine.Object && target.Equals(null)))
			{
				UnityEngine.Debug.Log(string.Concat(new object[]
				{
					"[FTKEventManager.CallEventsByName] WARNING: Encountered a null target in event: ",
					_eventName,
					" with Id: ",
					eventId,
					". Ignoring and unregistering"
				}));
				this.UnregisterEventById(eventId);
			}
			else
			{
				FTKEventManager.EventPayload eventPayload = new FTKEventManager.EventPayload(eventId);
				eventPayload.m_parameters = _parameters;
				action(eventPayload);
			}
		}
	}

	private void CallEventsByName(string _eventName)
	{
		this.CallEventsByName(_eventName, null);
	}

	private int m_eventId = -1;

	private Dictionary<string, Dictionary<int, Action<FTKEventManager.EventPayload>>> m_Events = new Dictionary<string, Dictionary<int, Action<FTKEventManager.EventPayload>>>();

	public class EventPayload
	{
		public EventPayload(int _eventId)
		{
			this.m_EventId = _eventId;
		}

		public int m_EventId { get; private set; }

		public object m_parameters;
	}

	public delegate void DCallEventsByName(string _eventName, object _parameters);
}

// Stand-in for the engine's GameObject: components, activation and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_InScene;
		[NonSerialized] internal bool m_DontDestroyOnLoad;
		[NonSerialized] internal bool m_Activated;

		internal static GameObject s_Adding;

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool inScene)
		{
			m_Name = name;
			m_InScene = inScene;
			Engine.s_Objects.Add(this);
			AddComponent(typeof(Transform));
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any value is stored here; the engine accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); } }
		internal bool IsLive { get { return !m_Destroyed && activeInHierarchy && m_Transform.root.gameObject.m_InScene; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = IsLive;
			m_ActiveSelf = value;
			if (was != IsLive) Activate(!was);
		}

		// Runs the lifecycle when this object starts or stops being live (active in a scene).
		internal void Activate(bool on)
		{
			if (m_Activated == on) return;
			m_Activated = on;
			foreach (Component c in m_Components.ToArray())
			{
				if (IsLive != on) return;
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				if (on)
				{
					if (!mb.m_Awoken)
					{
						mb.m_Awoken = true;
						Engine.s_Behaviours.Add(mb);
						Engine.Call(mb, "Awake");
					}
					if (mb.m_Enabled && IsLive && !mb.m_Destroyed) Engine.Call(mb, "OnEnable");
				}
				else
				{
					if (mb.m_Awoken && mb.m_Enabled) Engine.Call(mb, "OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf && IsLive == on) child.gameObject.Activate(on);
		}

		// An active object by name, or by a path of names from a root object.
		public static GameObject Find(string name)
		{
			// A leading slash is dropped, so "/Name" also matches child objects; the engine then
			// searches only root objects.
			string[] path = name.TrimStart('/').Split('/', 2);
			foreach (GameObject go in Engine.s_Objects)
			{
				if (!go.IsLive || go.m_Name != path[0]) continue;
				if (path.Length == 1) return go;
				Transform t = go.m_Transform.m_Parent == null ? go.m_Transform.Find(path[1]) : null;
				if (t != null && t.gameObject.IsLive) return t.gameObject;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type) && m_Transform != null)
			{
				if (m_Transform.GetType() == type) return m_Transform;
				m_Transform.m_Destroyed = true;
				m_Components.Remove(m_Transform);
			}
			s_Adding = this;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { s_Adding = null; }
			c.m_GameObject = this;
			if (c is Transform t)
			{
				if (m_Transform is not null) t.TakeOver(m_Transform);
				m_Transform = t;
				m_Components.Insert(0, t);
				return t;
			}
			m_Components.Add(c);
			if (c is MonoBehaviour && IsLive)
			{
				MonoBehaviour mb = (MonoBehaviour)c;
				mb.m_Awoken = true;
				Engine.s_Behaviours.Add(mb);
				Engine.Call(mb, "Awake");
				if (mb.m_Enabled && IsLive && !mb.m_Destroyed) Engine.Call(mb, "OnEnable");
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
				if (c is T t) list.Add(t);
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.gameObject, includeInactive, list);
		}

		// Calls the named method on every script of this object, with the value when the method takes one.
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in m_Components.ToArray())
				{
					if (!(c is MonoBehaviour mb)) continue;
					MethodInfo m = FindMessage(c.GetType(), methodName, value);
					if (m == null) continue;
					received = true;
					object r = null;
					try { r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
					catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
					if (r is IEnumerator routine) mb.StartCoroutine(routine);
				}
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static MethodInfo FindMessage(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo none = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
					if (ps.Length == 0) none = m;
				}
				if (none != null) return none;
			}
			return null;
		}
	}
}

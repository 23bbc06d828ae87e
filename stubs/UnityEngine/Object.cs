// Stand-in for the engine's Object: names, Instantiate, Destroy, FindObjectOfType and the "destroyed is null" rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;

		/// <summary>
		/// A destroyed object still answers here; the engine throws on access.
		/// </summary>
		public string name
		{
			get { return this is Component c ? c.gameObject.m_Name : m_Name; }
			set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return o is null || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (a is null || b is null) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, false, null); }
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return (T)Engine.Clone(original, parent, instantiateInWorldSpace, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, false, (position, rotation)); }

		public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.s_ToDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

		internal Object ShallowClone() { return (Object)MemberwiseClone(); }
	}
}

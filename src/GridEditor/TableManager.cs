using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
	// Holds one component per table on its own object. Each table's rows come from the prefab
	// Resources/Tables/<table>, which carries that table alone; a table without one stays empty.
	public class TableManager : MonoBehaviour
	{
		private static TableManager gInstance;

		private Dictionary<Type, GEDataArrayBase> m_Tables;

		public static TableManager Instance
		{
			get
			{
				if (gInstance == null)
				{
					GameObject go = new GameObject("TableManager");
					DontDestroyOnLoad(go);
					gInstance = go.AddComponent<TableManager>();
				}
				return gInstance;
			}
		}

		private void Awake()
		{
			gInstance = this;
			m_Tables = new Dictionary<Type, GEDataArrayBase>();
			foreach (Type type in typeof(TableManager).Assembly.GetTypes())
			{
				if (type.IsAbstract || type.ContainsGenericParameters || !type.IsSubclassOf(typeof(GEDataArrayBase)))
				{
					continue;
				}
				GEDataArrayBase table = (GEDataArrayBase)gameObject.AddComponent(type);
				GEDataArrayBase[] loaded = ((GameObject)Resources.Load("Tables/" + type.Name)).GetComponents<GEDataArrayBase>();
				if (loaded.Length > 0)
				{
					table.SetArray(loaded[0].GetArray());
				}
				m_Tables[type] = table;
			}
		}

		public T Get<T>() where T : GEDataArrayBase
		{
			return (T)Get(typeof(T));
		}

		// Like GetComponent: null for a type that is not a table.
		public GEDataArrayBase Get(Type _type)
		{
			GEDataArrayBase table;
			m_Tables.TryGetValue(_type, out table);
			return table;
		}
	}
}

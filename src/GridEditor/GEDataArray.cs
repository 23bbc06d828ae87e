/*
 * Holds a table's rows of T in a plain array and looks them up by position, by string id, or by an
 * int key. Int lookups use a dictionary that CheckAndMakeIndex builds on first use by passing each
 * row's m_ID through GetIntFromID. SetArray, AddEntry and DeleteAtIndex each replace the array and
 * clear that dictionary, so the next int lookup rebuilds it. The rest serves the table editor:
 * reflection over T's public instance fields gives the field list, the column widths, the longest
 * array per array field, and the filter attributes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GridEditor
{
	/// <summary>
	/// The new() constraint lets AddEntry create a row that holds nothing but its id.
	/// </summary>
	public class GEDataArray<T> : GEDataArrayBase where T : GEDataBase, new()
	{
		/// <summary>
		/// Starts empty rather than null, so GetCount, the loops and the list copies work before
		/// any rows arrive.
		/// </summary>
		public T[] m_Array = new T[0];

		// Rows keyed by the int that GetIntFromID gives for their m_ID (none for an id it does not know);
		// dropped whenever the rows change.
		[NonSerialized]
		private Dictionary<int, T> m_Index;

		public override Type GetDataType()
		{
			return typeof(T);
		}

		public override Type GetComponentType()
		{
			return GetType();
		}

		public override object[] GetArray()
		{
			return m_Array;
		}

		public override void SetArray(object[] _arr)
		{
			// Every element is cast to T; one of another type throws before the assignment, so the
			// old array and index stay as they were.
			m_Array = Array.ConvertAll(_arr, _o => (T)_o);
			m_Index = null;
		}

		public int GetCount()
		{
			return m_Array.Length;
		}

		public string GetID(int _index)
		{
			return m_Array[_index].m_ID;
		}

		public T GetEntryByIndex(int _index)
		{
			return m_Array[_index];
		}

		public override void CheckAndMakeIndex()
		{
			if (m_Index != null)
			{
				return;
			}
			m_Index = new Dictionary<int, T>();
			foreach (T entry in m_Array)
			{
				int key = GetIntFromID(entry.m_ID);
				// If two rows give the same key, the later row wins, because the indexer
				// overwrites the earlier one.
				if (key != -1)
				{
					m_Index[key] = entry;
				}
			}
		}

		public T GetEntryByInt(int _i)
		{
			CheckAndMakeIndex();
			T entry;
			if (!m_Index.TryGetValue(_i, out entry))
			{
				// GEDataArrayEnum.GetEntry catches this exception, logs a warning and returns null
				// instead.
				throw new ArgumentException(_i + " not in " + GetType().Name);
			}
			return entry;
		}

		// Exact match on m_ID; null when no row has it.
		public T GetEntryByStringID(string _id)
		{
			// Ordinal and case-sensitive, unlike the enum lookup, which ignores case; the first
			// matching row is returned.
			return Array.Find(m_Array, _e => _e.m_ID == _id);
		}

		public override bool IsContainInt(int _i)
		{
			CheckAndMakeIndex();
			return m_Index.ContainsKey(_i);
		}

		public override bool IsContainID(string _id)
		{
			return GetEntryByStringID(_id) != null;
		}

		// True when a row other than the one at _index already uses _id.
		public override bool IsContainID2(string _id, int _index)
		{
			for (int i = 0; i < m_Array.Length; i++)
			{
				if (i != _index && m_Array[i].m_ID == _id)
				{
					return true;
				}
			}
			return false;
		}

		public override void AddEntry(string _id)
		{
			// An array cannot grow, so the rows are copied to a list, extended and copied back
			// into a new array.
			List<T> list = new List<T>(m_Array);
			list.Add(new T { m_ID = _id });
			m_Array = list.ToArray();
			m_Index = null;
		}

		public override void DeleteAtIndex(int _index)
		{
			List<T> list = new List<T>(m_Array);
			// An index outside 0 to Length-1 throws ArgumentOutOfRangeException and leaves the
			// table unchanged.
			list.RemoveAt(_index);
			m_Array = list.ToArray();
			m_Index = null;
		}

		// Every row needs a non-empty id that no other row uses; each fault is logged.
		public override bool VerifyDB()
		{
			bool returnval = true;
			for (int i = 0; i < m_Array.Length; i++)
			{
				// With ids "a", "b", "a", rows 0 and 2 are both logged because each finds the
				// other; the loop goes on, so every fault is reported.
				if (string.IsNullOrEmpty(m_Array[i].m_ID) || IsContainID2(m_Array[i].m_ID, i))
				{
					Debug.LogError(GetType().Name + ": bad or repeated id '" + m_Array[i].m_ID + "' at " + i);
					returnval = false;
				}
			}
			return returnval;
		}

		public override void UpdateFieldInfoList()
		{
			// Rebuilt from scratch on each call, so the callers below always see T's current
			// fields.
			m_FieldInfoExtList = new List<FieldInfoExt>();
			m_FieldInfoExtLookup = new Dictionary<string, FieldInfoExt>();
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				FieldInfoExt ext = new FieldInfoExt(field);
				m_FieldInfoExtList.Add(ext);
				m_FieldInfoExtLookup[ext.Name] = ext;
			}
		}

		// One width per field, in characters: the longest of its name and its values.
		public override void CalcColumnWidths()
		{
			UpdateFieldInfoList();
			m_ColumnWidths = new int[m_FieldInfoExtList.Count];
			for (int i = 0; i < m_FieldInfoExtList.Count; i++)
			{
				m_ColumnWidths[i] = m_FieldInfoExtList[i].Name.Length;
				foreach (T entry in m_Array)
				{
					object value = m_FieldInfoExtList[i].m_FieldInfo.GetValue(entry);
					// For m_LoreCost, a name of 10 characters, values 5 and 1200 give a width of
					// 10.
					m_ColumnWidths[i] = Mathf.Max(m_ColumnWidths[i], value == null ? 0 : value.ToString().Length);
				}
			}
		}

		// Records the longest array of each array field; true when any maximum changed.
		public override bool UpdateArrayFieldsMaxSizes()
		{
			UpdateFieldInfoList();
			if (m_ArrayFieldInfos == null)
			{
				m_ArrayFieldInfos = new List<GEDataArrayBase.ArrayFieldInfo>();
			}
			bool changed = false;
			foreach (FieldInfoExt ext in m_FieldInfoExtList)
			{
				if (!ext.IsArray)
				{
					continue;
				}
				int max = 0;
				foreach (T entry in m_Array)
				{
					Array arr = (Array)ext.m_FieldInfo.GetValue(entry);
					// A null array counts as length 0.
					max = Mathf.Max(max, arr == null ? 0 : arr.Length);
				}
				GEDataArrayBase.ArrayFieldInfo info = GetArrayFieldInfo(ext.Name);
				if (info == null)
				{
					// A field seen for the first time counts as a change even when its longest
					// array is 0.
					m_ArrayFieldInfos.Add(new GEDataArrayBase.ArrayFieldInfo(ext.Name, max, false, ext.Name.Length));
					changed = true;
				}
				else if (info.m_MaxArraySize != max)
				{
					info.m_MaxArraySize = max;
					changed = true;
				}
			}
			return changed;
		}

		public override GEDataArrayBase.ArrayFieldInfo GetArrayFieldInfo(string _fieldName)
		{
			// Null until UpdateArrayFieldsMaxSizes has created the list.
			return m_ArrayFieldInfos == null ? null : m_ArrayFieldInfos.Find(_a => _a.m_FullFieldName == _fieldName);
		}

		public override void UpdateEnumFilters()
		{
			m_EnumFilters = _collectFilters<EnumFilter>((_f, _name) => _f.m_EnumFieldName = _name);
		}

		public override void UpdateIntValFilters()
		{
			m_IntValFilters = _collectFilters<IntValFilter>((_f, _name) => _f.m_IntFieldName = _name);
		}

		public override void UpdateObjectFilters()
		{
			m_ObjectFilters = _collectFilters<ObjectFilter>((_f, _name) => _f.m_ObjectFieldName = _name);
		}

		// The filter attributes on T's fields, each told the name of the field it sits on.
		private List<A> _collectFilters<A>(Action<A, string> _setFieldName) where A : Attribute
		{
			List<A> list = new List<A>();
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				foreach (A filter in field.GetCustomAttributes(typeof(A), false))
				{
					_setFieldName(filter, field.Name);
					list.Add(filter);
				}
			}
			return list;
		}
	}
}

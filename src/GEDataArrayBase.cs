/*
 * Serves as the abstract MonoBehaviour base for the grid editor's data tables. It holds the column
 * widths, the per-field array display settings, the enum, integer and object filters, and the
 * field lookups. Subclasses supply the typed array, ID handling, entry add and delete, and checks.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

public abstract class GEDataArrayBase : MonoBehaviour
{
	public abstract void UpdateFieldInfoList();

	public abstract Type GetDataType();

	public abstract Type GetComponentType();

	public abstract object[] GetArray();

	public abstract void SetArray(object[] _arr);

	public abstract void CalcColumnWidths();

	public abstract bool UpdateArrayFieldsMaxSizes();

	public abstract void UpdateEnumFilters();

	public abstract void UpdateIntValFilters();

	public abstract void UpdateObjectFilters();

	public abstract GEDataArrayBase.ArrayFieldInfo GetArrayFieldInfo(string _fieldName);

	/// <summary>
	/// This default logs an error and returns -1. Tables that map string IDs to ints override it.
	/// </summary>
	public virtual int GetIntFromID(string _id)
	{
		Debug.LogError("Should Not be called.");
		return -1;
	}

	public abstract bool IsContainInt(int _i);

	public abstract bool IsContainID(string _id);

	public abstract bool IsContainID2(string _id, int _index);

	public abstract void AddEntry(string _id);

	public abstract void DeleteAtIndex(int _index);

	public abstract bool VerifyDB();

	public abstract void CheckAndMakeIndex();

	public int[] m_ColumnWidths;

	public List<GEDataArrayBase.ArrayFieldInfo> m_ArrayFieldInfos;

	public List<EnumFilter> m_EnumFilters;

	public List<IntValFilter> m_IntValFilters;

	public List<ObjectFilter> m_ObjectFilters;

	public Dictionary<string, FieldInfoExt> m_FieldInfoExtLookup;

	/// <summary>
	/// Unity serialization does not keep this list, unlike the fields above it.
	/// </summary>
	[NonSerialized]
	public List<FieldInfoExt> m_FieldInfoExtList;

	/// <summary>
	/// Holds the stored display state of one array field: its full name, its largest array size,
	/// its column width and whether it is expanded.
	/// </summary>
	[Serializable]
	public class ArrayFieldInfo
	{
		public ArrayFieldInfo(string _fullFieldName, int _maxArraySize, bool _isOpen, int _columnWidth)
		{
			this.m_FullFieldName = _fullFieldName;
			this.m_MaxArraySize = _maxArraySize;
			this.m_IsArrayOpen = _isOpen;
			this.m_ColumnWidth = _columnWidth;
		}

		public string m_FullFieldName;

		public int m_MaxArraySize;

		public int m_ColumnWidth;

		public bool m_IsArrayOpen;
	}
}

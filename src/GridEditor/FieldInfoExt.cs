/*
 * Wraps a reflected field so that callers can read its name and whether its type is an array.
 */
using System.Reflection;

namespace GridEditor
{
	public class FieldInfoExt
	{
		public FieldInfo m_FieldInfo;

		public FieldInfoExt(FieldInfo _fieldInfo)
		{
			m_FieldInfo = _fieldInfo;
		}

		public string Name
		{
			get { return m_FieldInfo.Name; }
		}

		public bool IsArray
		{
			get { return m_FieldInfo.FieldType.IsArray; }
		}
	}
}

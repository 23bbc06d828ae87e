using UnityEngine;
using System;

// use this attribute to filter an enum by an int flag
[AttributeUsage(
	AttributeTargets.All,
	Inherited = false,
	AllowMultiple = true)]
public class EnumFilter : Attribute
{
	/// <summary>
	/// Name of the field whose value drives the filter. Because AllowMultiple is true, several of
	/// these can stack on one member.
	/// </summary>
	public string m_EnumFieldName;
}

// use this attribute to filter an enum by an enum flag
[AttributeUsage(
	AttributeTargets.All,
	Inherited = false,
	AllowMultiple = true)]
public class EnumFilterIf : Attribute
{
	/// <summary>
	/// Name of the enum field to test.
	/// </summary>
	public string m_EnumFieldName;
	/// <summary>
	/// The value that field must have, written as text. It is compared by name rather than by
	/// number.
	/// </summary>
	public string m_EnumFieldValue;
	/// <summary>
	/// Both arguments are stored exactly as given, and neither is checked.
	/// </summary>
	public EnumFilterIf( string _EnumFieldName, string _EnumFieldValue)
	{
		m_EnumFieldName = _EnumFieldName;
		m_EnumFieldValue = _EnumFieldValue;
	}
}

// use this attribute to create a dropdown using an int from an enum
[AttributeUsage(
	AttributeTargets.All,
	Inherited = false,
	AllowMultiple = true)]
public class IntValFilter : Attribute
{
	/// <summary>
	/// Name of the int field the dropdown reads and writes.
	/// </summary>
	public string m_IntFieldName;
}


// use this attribute to create a dropdown for GameObject's containing a specific class
[AttributeUsage(
	AttributeTargets.All,
	Inherited = false,
	AllowMultiple = true)]
public class ObjectFilter : Attribute
{
	/// <summary>
	/// Name of the field that holds the GameObject reference. Inherited is false, so subclasses do
	/// not pick up this attribute.
	/// </summary>
	public string m_ObjectFieldName;
}

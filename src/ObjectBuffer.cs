/*
 * Keeps copies of a template alive instead of destroying them. Spawn moves an inactive copy into
 * the used list and switches it on, making a new copy when none is spare. RetireAll switches every
 * used copy off and moves it back to the spare list.
 */
using System.Collections.Generic;
using UnityEngine;

// A pool of copies of one template under one parent: Spawn takes one, RetireAll puts them all back.
public class ObjectBuffer<T> where T : Component
{
	private T m_Template;
	private Transform m_Parent;
	private List<T> m_Used = new List<T>();
	private List<T> m_Unused = new List<T>();

	public ObjectBuffer(T _template, Transform _parent, int _count)
	{
		m_Template = _template;
		m_Parent = _parent;
		for (int i = 0; i < _count; i++)
		{
			m_Unused.Add(Create());
		}
	}

	private T Create()
	{
		T obj = Object.Instantiate(m_Template);
		obj.transform.SetParent(m_Parent, false);
		obj.gameObject.SetActive(false);
		return obj;
	}

	public T Spawn()
	{
		T obj;
		if (m_Unused.Count > 0)
		{
			// Takes the copy from the end of the list so no other elements have to shift.
			obj = m_Unused[m_Unused.Count - 1];
			m_Unused.RemoveAt(m_Unused.Count - 1);
		}
		else
		{
			obj = Create();
		}
		m_Used.Add(obj);
		obj.gameObject.SetActive(true);
		return obj;
	}

	public void RetireAll()
	{
		foreach (T obj in m_Used)
		{
			obj.gameObject.SetActive(false);
		}
		m_Unused.AddRange(m_Used);
		m_Used.Clear();
	}

	public List<T> GetUnused()
	{
		// This is the live spare list, so any change a caller makes to it changes the pool.
		return m_Unused;
	}
}

/*
 * Pools status-icon objects kept as children of this object. Awake registers the static instance,
 * hides the template prefab and fills the pool, so Pop needs Awake to have run. Pop hands out the
 * first pooled entry, with its icons cleared and shown; when the pool is empty it clones the
 * template under this transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummyStatusManager : MonoBehaviour
{
	public CharacterDummyStatusIcons m_FirstPrefab;

	private static DummyStatusManager gDummyStatusManager;

	private List<CharacterDummyStatusIcons> m_DummyStatuses;	//all currently available dummies in this list

	public static DummyStatusManager Instance
	{
		get { return gDummyStatusManager; }
	}

	void Awake()
	{	
		gDummyStatusManager = this;
		m_FirstPrefab.gameObject.SetActive(false);
		Reset();
	}

	public void Reset()
	{
		if( m_DummyStatuses == null )
			m_DummyStatuses = new List<CharacterDummyStatusIcons>();

		// The list is rebuilt from the current children and every one is hidden, so clones added
		// by Pop are pooled again here.
		m_DummyStatuses.Clear();
		foreach( Transform t in transform )
		{
			m_DummyStatuses.Add(t.GetComponent<CharacterDummyStatusIcons>());
		}
		
		foreach( CharacterDummyStatusIcons chr in m_DummyStatuses )
		{
			chr.gameObject.SetActive(false);
		}
	}

	public CharacterDummyStatusIcons Pop()
	{
		CharacterDummyStatusIcons chr;
		if( m_DummyStatuses.Count > 0 )
		{
			chr = m_DummyStatuses[0];
			// Popped entries leave the list and are only pooled again by a later Reset.
			m_DummyStatuses.Remove( m_DummyStatuses[0] );
			chr.AllIconsOff();
			chr.gameObject.SetActive(true);
			return chr;
		}

		chr = GameObject.Instantiate( m_FirstPrefab );
		chr.transform.SetParent( transform, false );
		chr.transform.localScale = Vector3.one;
		chr.AllIconsOff();
		chr.gameObject.SetActive(true);
		return chr;
	}
}

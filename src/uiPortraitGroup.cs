/*
 * A singleton strip that mirrors its members' portraits. Add and Remove change the member list,
 * and Refresh shows one image per member, in order, copying each member's portrait texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// One strip of portraits for the heroes that share a hex where they are shown small.
public class uiPortraitGroup : MonoBehaviour, OnOffManager.ISingleton
{
	public List<RawImage> m_Images;

	private List<uiCharactPortraitOW> m_Members = new List<uiCharactPortraitOW>();
	private static uiPortraitGroup gInstance;

	public static uiPortraitGroup Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiPortraitGroup>();
			}
			return gInstance;
		}
	}

	public void InitializeSingleton()
	{
		gInstance = this;
	}

	public bool IsContain(uiCharactPortraitOW _portrait)
	{
		return m_Members.Contains(_portrait);
	}

	public void Add(uiCharactPortraitOW _portrait)
	{
		m_Members.Add(_portrait);
		Refresh();
	}

	public void Remove(uiCharactPortraitOW _portrait)
	{
		m_Members.Remove(_portrait);
		Refresh();
	}

	private void Refresh()
	{
		// Members beyond the image count are kept but not shown. With 5 members and 4 images, the
		// first 4 show, and removing one later reveals the fifth.
		for (int i = 0; i < m_Images.Count; i++)
		{
			m_Images[i].gameObject.SetActive(i < m_Members.Count);
			if (i < m_Members.Count)
			{
				m_Images[i].texture = m_Members[i].m_CharacterPortrait.texture;
			}
		}
	}
}

/*
 * Lets any code fade and lock a CanvasGroup through static calls: Awake records the CanvasGroup on
 * this object in a static list, and SetAlpha and SetInteractable apply their value to every group
 * in that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class uiCanvasGroupHideDuringSlot : MonoBehaviour
{
	private static uiCanvasGroupHideDuringSlot guiCanvasGroupHideDuringSlot;

	private static List<CanvasGroup> gCanvasGroupList;

	public static uiCanvasGroupHideDuringSlot Instance
	{
		get
		{
			if (guiCanvasGroupHideDuringSlot == null)
			{
				guiCanvasGroupHideDuringSlot = Object.FindObjectOfType<uiCanvasGroupHideDuringSlot>();
			}
			return guiCanvasGroupHideDuringSlot;
		}
	}

	public static void SetAlpha(float _alpha)
	{
		foreach (CanvasGroup gCanvasGroup in gCanvasGroupList)
		{
			gCanvasGroup.alpha = _alpha;
		}
	}

	public static void SetInteractable(bool _inter)
	{
		foreach (CanvasGroup gCanvasGroup in gCanvasGroupList)
		{
			gCanvasGroup.interactable = _inter;
		}
		uiQuestMarkerManager.Instance.m_CanvasGroup.ignoreParentGroups = false;
	}

	private void Awake()
	{
		// Each Awake replaces the list, so only the CanvasGroup of the most recently awakened
		// instance is kept.
		gCanvasGroupList = new List<CanvasGroup>();
		CanvasGroup component = GetComponent<CanvasGroup>();
		if (component == null)
		{
			Debug.LogError("uiCanvasGroupHideDuringSlot Error");
		}
		gCanvasGroupList.Add(component);
	}

	private void Destroy()
	{
		gCanvasGroupList = null;
	}
}

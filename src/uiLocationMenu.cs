/*
 * Builds a place's menu by reflection. GenerateMenuEntries adds one button per configured entry,
 * in array order, and then the display's leave-or-end-turn entry last. AddEntry looks up each
 * named method on the place's runtime type and skips the entry when that method is missing or its
 * check returns false. Otherwise it creates a button under the display's panel, bound to that
 * method.
 */
using System;
using System.Reflection;
using UnityEngine;

// The entries a kind of place offers: each calls On<Name>(CharacterOverworld) of the place, when its
// check (m_CheckFunc, or else On<Name>Check) allows.
public class uiLocationMenu : MonoBehaviour
{
	[Serializable]
	public class Entry
	{
		public string m_Func;
		public string m_DisplayAs;
		public string m_CheckFunc;
	}

	public static string SetAppearanceFunc = "SetMenuEntryAppearance";

	public Entry[] m_Entries = new Entry[0];
	public AkEventID m_ExitSoundEvent = new AkEventID();

	public void GenerateMenuEntries(uiLocationMenuDisplay _display, MiniHexInfo _poi, CharacterOverworld _cow, bool _isStartOfTurn)
	{
		foreach (Entry e in m_Entries)
		{
			AddEntry(_display, e, _poi, _cow, _isStartOfTurn);
		}
		AddEntry(_display, _display.m_LeaveOrEndTurnEntry, _poi, _cow, _isStartOfTurn);
	}

	private void AddEntry(uiLocationMenuDisplay _display, Entry _entry, MiniHexInfo _poi, CharacterOverworld _cow, bool _isStartOfTurn)
	{
		// GetMethod with just a name searches public methods, so a name that matches none makes
		// the entry disappear with no error.
		MethodInfo func = _poi.GetType().GetMethod(_entry.m_Func);
		if (func == null)
		{
			return;
		}
		// For example, m_Func "OnShop" with no m_CheckFunc looks for "OnShopCheck". When no check
		// method exists, the entry always shows.
		MethodInfo check = _poi.GetType().GetMethod(string.IsNullOrEmpty(_entry.m_CheckFunc) ? _entry.m_Func + "Check" : _entry.m_CheckFunc);
		if (check != null && !(bool)check.Invoke(_poi, new object[] { _cow, _isStartOfTurn }))
		{
			return;
		}
		uiLocationMenuEntry entry = Instantiate(_display.m_EntryPrefab);
		entry.transform.SetParent(_display.m_MenuPanel, false);
		entry.Initialize(_poi, _cow, func, FTKHub.Localized<Google2u.TextMenu>(_entry.m_DisplayAs));
		_poi.SetMenuEntryAppearance(_cow, _isStartOfTurn, entry, _display.m_IsPeep);
	}
}

/*
 * Groups enemies into a named set with item drops and optional engage dialogue. The dialogue lines
 * and talking head become one story event, and set ids are parsed from strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_enemySet : GEDataBase
	{
		public enum ID
		{
			None = -1,
			kraken,
			seaKing,
			banditKing
		}

		public FTK_enemyCombat.ID[] m_Enemies;

		[PropertyPage("Drops")]
		public FTK_enemyCombat.ItemDrops m_ItemDrops;

		[PropertyPage("EngageDialogue")]
		public string[] m_Dialogue;

		[PropertyPage("EngageDialogue")]
		public FTK_talkingHead.ID m_TalkingHead = FTK_talkingHead.ID.None;

		public FTK_enemyCombat.ID[] GetEnemySet()
		{
			// Returns the stored array itself, so changing its elements changes this row.
			return m_Enemies;
		}

		public List<StoryEvent.Event> GenerateEngageEvents()
		{
			// A missing or empty dialogue array gives null rather than an empty list, so callers
			// must check for null.
			if (m_Dialogue == null || m_Dialogue.Length == 0)
			{
				return null;
			}
			StoryEvent.Event e = new StoryEvent.Event();
			e.m_Talker = m_TalkingHead;
			e.m_Dialogues = new List<StoryEvent.Dialogue>(m_Dialogue.Length);
			// Adds one Dialogue per string, in array order, all spoken by the talking head set
			// above.
			foreach (string str in m_Dialogue)
			{
				e.m_Dialogues.Add(new StoryEvent.Dialogue(str));
			}
			return new List<StoryEvent.Event>() { e };
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				// The match ignores case, so "Kraken" gives kraken. An unknown name logs a warning
				// and returns None.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_enemySet");
				return ID.None;
			}
		}
	}
}

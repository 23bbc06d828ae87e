/*
 * Holds story events as serializable data: each Event names an NPC and a talking head and carries
 * an ordered list of Dialogue lines whose text can be previewed.
 */
using System;
using System.Collections.Generic;
using QuestMaker.Attributes;
using GridEditor;
using UnityEngine;

public class StoryEvent : StoryEventBase {
    public List<StoryEvent.Event> m_StoryEvents = new List<StoryEvent.Event>();

    [Serializable]
    public class Event
    {
        public string m_UserNPC;
        public FTK_talkingHead.ID m_Talker = FTK_talkingHead.ID.None;

        [Label("Dialogues", "Sequential list of Dialogue")]
        public List<Dialogue> m_Dialogues = new List<Dialogue>();
    }

    [Serializable]
	public class Dialogue {
        [UserTextLookup]
        public string m_Text;

        public Dialogue()
        {}

        public Dialogue(string _txt)
        {
            m_Text = _txt;
        }

        public string GetPreview()
        {
            // Returns at most the first 50 characters. A 120-character text gives its first 50, a
            // 20-character text comes back whole, and null or empty text gives an empty string.
            return !string.IsNullOrEmpty(m_Text) ? m_Text.Substring(0, Mathf.Min(m_Text.Length, 50)) : string.Empty;
        }
    }
}

/*
 * Describes what a slot output means: whether the result is good, bad or neutral, which audio id
 * it plays, and whether it needs a non-zero value. It also parses meaning ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_slotOutputMeaning : GEDataBase
	{
		public enum ID
		{
			None = -1,
			Death,
			Nothing,
			Damage,
			Heal,
			Gold,
			Focus
		}

		public enum SlotSuccessLevel
		{
			/// <summary>
			/// Good is the value 0, so a row that sets nothing counts as Good.
			/// </summary>
			Good,
			Bad,
			Neutral
		}

		public enum SlotSuccessAudioID
		{
			/// <summary>
			/// This is the only audio id, so every row holds it unless the enum grows.
			/// </summary>
			Play_mus_slot_success_neu
		}

		public SlotSuccessLevel m_SlotSuccess;

		public SlotSuccessAudioID m_AudioId;

		// An output with this meaning must carry a non-zero value.
		public bool m_RequiresNonZeroValue;

		public static ID GetEnum(string _id)
		{
			try
			{
				// The match ignores case, so "heal" gives Heal. An unknown name logs a warning and
				// returns None.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_slotOutputMeaning");
				return ID.None;
			}
		}
	}
}

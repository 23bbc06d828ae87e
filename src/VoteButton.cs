/*
 * Enumerates the options a vote button can represent, Pass through DungeonRest.
 */
using UnityEngine;

public class VoteButton : MonoBehaviour
{
	public enum VoteOption
	{
		Pass,
		Ready,
		Collect,
		Share,
		Equip,
		Use,
		Knockdown,
		Disarm,
		Proceed,
		Attempt,
		Identify,
		Shop,
		Destroy,
		PartyHeal,
		DungeonRest,
	}
}

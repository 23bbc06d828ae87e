using Newtonsoft.Json;
using UnityEngine;

// A talker defined by a mod: one folder under the mod's npcs folder holding a JSON file and an
// optional portrait image.
public class UserNPC
{
	public const string NPC_PORTRAIT = "Portrait";

	public string Name { get; set; }
	public string QuestHasFailed { get; set; }
	[JsonIgnore] public Sprite Portrait { get; set; }
}

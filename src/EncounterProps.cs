/*
 * Base for encounter props whose open and message hooks do nothing unless overridden.
 */
using UnityEngine;

public class EncounterProps : MonoBehaviour
{
	public virtual void Open(ISessionEvent _event)
	{
	}

	public virtual void DisplayStaticMessage(MiniHexDungeon.EncounterType _displayAsType, bool _identified)
	{
	}
}

// Encounter panel of a mini-encounter; the cost row is off unless the encounter shows one.
public class MiniEncounterMenuBase : SubPanelBase<MiniEncounter>
{
	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		SetGoldCostDisplay(0, false);
	}
}

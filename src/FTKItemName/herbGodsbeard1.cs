/*
 * Heals by the Heal value of the hero's pipe entry: OnUse calls the base use, passes GetValue to
 * GainSpecificHealth, then ends the use.
 */
using GridEditor;

namespace FTKItemName
{
    // Heals the hero by its pipe's heal.
    public class herbGodsbeard1 : FTKItem
    {
        public override int GetValue(CharacterOverworld _cow)
        {
            return FTK_pipeDB.Get(_cow.m_CharacterStats.GetPipe()).m_Heal;
        }

        public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
        {
            base.OnUse(_cow, _containerID);
            _cow.m_CharacterStats.GainSpecificHealth(this.GetValue(_cow), true, true);
            this.UsingFinished(true);
        }
    }
}

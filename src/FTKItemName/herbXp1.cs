/*
 * Grants the Xp value of the hero's pipe entry: OnUse calls the base use, passes GetValue to
 * UpdateXP, then ends the use.
 */
using GridEditor;

namespace FTKItemName
{
    // Gives the hero its pipe's experience.
    public class herbXp1 : FTKItem
    {
        public override int GetValue(CharacterOverworld _cow)
        {
            return FTK_pipeDB.Get(_cow.m_CharacterStats.GetPipe()).m_Xp;
        }

        public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
        {
            base.OnUse(_cow, _containerID);
            _cow.m_CharacterStats.UpdateXP(this.GetValue(_cow), true, true);
            this.UsingFinished(true);
        }
    }
}

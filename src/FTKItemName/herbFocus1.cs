/*
 * Restores focus points by the Focus value of the hero's pipe entry: OnUse calls the base use,
 * applies GetValue through UpdateFocusPoints, then ends the use.
 */
using GridEditor;

namespace FTKItemName
{
    // Gives the hero its pipe's focus.
    public class herbFocus1 : FTKItem
    {
        public override int GetValue(CharacterOverworld _cow)
        {
            return FTK_pipeDB.Get(_cow.m_CharacterStats.GetPipe()).m_Focus;
        }

        public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
        {
            base.OnUse(_cow, _containerID);
            _cow.m_CharacterStats.UpdateFocusPoints(this.GetValue(_cow), true);
            this.UsingFinished(true);
        }
    }
}

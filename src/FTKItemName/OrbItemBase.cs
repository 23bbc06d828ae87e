namespace FTKItemName
{
    /// <summary>
    /// Base of the orb items, which are used on an enemy in combat.
    /// </summary>
    public class OrbItemBase : FTKItem
    {
    }
}

using UnityEngine;

namespace Colorful
{
    /// <summary>
    /// Attribute used to make a float or int variable in a script be restricted to a specific minimum value.
    /// </summary>
    public sealed class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// The minimum allowed value.
        /// </summary>
        public readonly float Min;

        /// <summary>
        /// Attribute used to make a float or int variable in a script be restricted to a specific minimum value.
        /// </summary>
        /// <param name="min">The minimum allowed value.</param>
        public MinAttribute(float min)
        {
            // Only the bound is stored here. Nothing in this class clamps the field.
            Min = min;
        }
    }
}

using UnityEngine;

namespace Colorful
{
    /// <summary>
    /// A set of color utility functions.
    /// </summary>
    public static class CLib
    {
        /// <summary>
        /// PI / 2
        /// </summary>
        public const float PI_2 = 1.57079637f;
        /// <summary>
        /// PI * 2
        /// </summary>
        public const float PI2 = 6.28318548f;
    
        /// <summary>
        /// Returns the fractional part of the specified float.
        /// </summary>
        /// <param name="f">A float.</param>
        /// <returns>The fractional part of this float instance.</returns>
        public static float Frac(float f)
        {
            // The result is always in [0, 1), even for negatives. For example, Frac(2.75) is 0.75
            // and Frac(-1.25) is -1.25 - (-2) = 0.75.
            return f - Mathf.Floor(f);
        }

        /// <summary>
        /// Returns a boolean value indicating whether this Unity instance is running in linear color space.
        /// </summary>
        /// <returns>true if this Unity instance is running in linear color space, false otherwise.</returns>
        public static bool IsLinearColorSpace()
        {
            // Reads the project's active colour space, not the colour space of any single camera
            // or texture.
            return QualitySettings.activeColorSpace == ColorSpace.Linear;
        }

        /// <summary>
        /// Returns a boolean value indicating whether the two specified float are approximatively the same. This comparison is not 100% precise and some tweaking might be required.
        /// </summary>
        /// <param name="source">A first value to test.</param>
        /// <param name="about">A second value to test.</param>
        /// <param name="range">The sensibility of the test.</param>
        /// <returns>true if the two specified float are approximatively the same, false otherwise.</returns>
        public static bool Approximately(float source, float about, float range = 0.0001f)
        {
            // The test is strict, so a difference exactly equal to range gives false. For example,
            // 1.0 and 1.00005 match with the default 0.0001.
            return Mathf.Abs(source - about) < range;
        }
    }
}

using System;


namespace FullInspector {
    /// <summary>
    /// An attribute that should only be used on floats or integers. This will have the object displayed
    /// in the editor using a slider between the provided min and max values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorRangeAttribute : Attribute {
        /// <summary>
        /// Slider limits shown in the inspector. They do not restrict values set from code.
        /// </summary>
        public float Min, Max;
        /// <summary>
        /// NaN means no step is set.
        /// </summary>
        public float Step = float.NaN;

        public InspectorRangeAttribute(float min, float max) {
            Min = min;
            Max = max;
        }
    }
}

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// Collection of keys used to look up the intersection calculator instances to be used for intersection computation between
    /// the side of the layouted nodes and their incident edges. 
    /// </summary>
    public static class IntersectionCalculatorKeys
    {
        /// <summary>
        /// Data provider keys are compared by object identity as well as by value, so every lookup
        /// and registration must use these shared fields rather than a new string.
        /// </summary>
        public static readonly object SourceIntersectionCalculatorDpKey =
                                   "y.layout.IntersectionCalculator.SOURCE_INTERSECTION_CALCULATOR_DPKEY";
        public static readonly object TargetIntersectionCalculatorDpKey =
                                   "y.layout.IntersectionCalculator.TARGET_INTERSECTION_CALCULATOR_DPKEY";
    }
}

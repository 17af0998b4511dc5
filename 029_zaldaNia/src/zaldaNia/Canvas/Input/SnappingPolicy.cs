namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Specifies how a coordinate snaps to a grid line.
    /// </summary>
    public enum SnappingPolicy
    {
        /// <summary>
        /// Snapping is disabled.
        /// </summary>
        NoSnapping,
        /// <summary>
        /// Snapping to the nearest grid line.
        /// </summary>
        ToNearest,
        /// <summary>
        /// Snapping to the greater grid line.
        /// </summary>
        ToGreater,
        /// <summary>
        /// Snapping to the smaller grid line.
        /// </summary>
        ToSmaller
    }
}

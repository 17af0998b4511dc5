namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Specifies the possible snapping modes / policies.
  /// </summary>
  /// <remarks>
  /// <para>A snap policy specifies how the specific dimension of a point is to be snapped to the grid.</para>
  /// </remarks>
  public enum SnapPolicy {
    /// <summary>
    /// No snapping will be performed i.e. the point will not be modified at all.
    /// </summary>
    NoSnapping,
    /// <summary>
    /// Snaps the point dimension to the nearest grid-pole.
    /// </summary>
    ToNearest,
    /// <summary>
    /// Snaps the point dimension to the next grid-pole, whose value is greater than the actual dimension of the
    /// point.
    /// </summary>
    ToGreater,
    /// <summary>
    /// Snaps the point dimension to the next grid-pole, whose value is smaller than the actual dimension of the
    /// point.
    /// </summary>
    ToSmaller
  }
}

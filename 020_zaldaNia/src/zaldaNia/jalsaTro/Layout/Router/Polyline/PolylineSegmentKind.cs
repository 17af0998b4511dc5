namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Specifies the kind of a path segment.
  /// </summary>
  public enum PolylineSegmentKind : sbyte
  {
    /// <summary>
    /// Values run from 0 to 4 in an sbyte. Straight is 0 and so the default.
    /// </summary>
    Straight = 0,
    StraightBending = 1,
    Bending = 2,
    UTurn = 3,
    End = 4,
  }
}

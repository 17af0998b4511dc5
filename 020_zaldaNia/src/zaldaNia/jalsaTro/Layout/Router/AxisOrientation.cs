namespace zaldaNia.jalsaTro.Layout.Router
{
  /// <summary>
  /// Specifies the orientation of an axis.
  /// </summary>
  public enum AxisOrientation : sbyte
  {
    /// <summary>
    /// Vertical is 0 here but 1 in RoutingAxes, so casting between the two enums does not keep the
    /// axis.
    /// </summary>
    Vertical = 0,
    Horizontal = 1,
  }
}

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Tree
{ 
  /// <summary>
  /// Specifies the orientation of the children.
  /// </summary>
  public enum ChildOrientation : sbyte
  {
    /// <summary>
    /// Horizontal orientation, upwards.
    /// </summary>
    HorizontalUpward = 2,
    /// <summary>
    /// Horizontal orientation, downwards.
    /// </summary>
    HorizontalDownward = 0,
    /// <summary>
    /// Vertical orientation, to the left.
    /// </summary>
    VerticalToLeft = 1,
    /// <summary>
    /// Vertical orientation, to the right.
    /// </summary>
    VerticalToRight = 3,
  }
}

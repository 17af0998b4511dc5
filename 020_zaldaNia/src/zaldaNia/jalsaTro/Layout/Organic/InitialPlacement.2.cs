using System;

namespace zaldaNia.jalsaTro.Layout.Organic
{
  /// <summary>
  /// Specifies the initial placement of the nodes.
  /// </summary>
  public enum InitialPlacement : sbyte
  {
    /// <summary>
    /// Random placements for the nodes.
    /// </summary>
    Random = 0,
    /// <summary>
    /// All nodes start at the origin.
    /// </summary>
    Zero = 1,
    /// <summary>
    /// Keep the current placement of the nodes.
    /// </summary>
    AsIs = 2
  }
}

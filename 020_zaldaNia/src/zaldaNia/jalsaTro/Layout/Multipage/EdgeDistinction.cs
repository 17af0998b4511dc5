using System;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// Flags that determine which edges are considered distinct.
  /// </summary>
  [Flags]
  public enum EdgeDistinction : sbyte
  {
    /// <summary>
    /// Distinguish multi edges between the same nodes.
    /// Can be mixed with other criteria.
    /// </summary>
    DistinguishMultiEdges=1,
    /// <summary>
    /// Distinguish edges in different directions.
    /// Can be mixed with other criteria.
    /// </summary>
    DistinguishDirections=2,
    /// <summary>
    /// Distinguish edges by their type.
    /// Can be mixed with other criteria.
    /// </summary>
    DistinguishTypes=4
  };
}

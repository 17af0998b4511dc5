using System;

namespace zaldaNia.jalsaTro.Layout.Partial
{
  /// <summary>
  /// Specifies how the parts of the partial graph layout are formed.
  /// </summary>
  public enum PartialSelectionMode : sbyte
  {
    /// <summary>
    /// Single parts.
    /// </summary>
    Single = 0,
    /// <summary>
    /// Connected parts.
    /// </summary>
    Connected = 1,
    /// <summary>
    /// Clustered parts.
    /// </summary>
    Clustering = 2,
    /// <summary>
    /// Customized parts.
    /// </summary>
    Customized = 3,
  }

}

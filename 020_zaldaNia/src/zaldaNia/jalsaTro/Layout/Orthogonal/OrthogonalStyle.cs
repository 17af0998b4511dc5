namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
  /// <summary>
  /// Specifies a strategy how nodes are placed on the grid used for the orthogonal drawing.
  /// </summary>
  public enum OrthogonalStyle : sbyte
  {
    /// <summary>
    /// Nodes keep their size.
    /// </summary>
    Normal = 0,

    /// <summary>
    /// Nodes are placed employing the uniform node layout (UNL) algorithm.
    /// </summary>
    Uniform = 1,

    /// <summary>
    /// Nodes are placed rectangularly.
    /// </summary>
    Box = 2,

    /// <summary>
    /// Nodes are drawn as small rectangles that are not stretched.
    /// </summary>
    Mixed = 3,

    /// <summary>
    /// Nodes are arranged by the UNL algorithm.
    /// </summary>
    NormalTree = 4,

    /// <summary>
    /// Nodes that are drawn smaller than their bounding box are placed as
    /// small rectangles that are not stretched ((Otherwise they are placed rectangularly).
    /// </summary>
    FixedMixed = 5,

    /// <summary>
    /// Nodes that are drawn smaller than their bounding box are placed as
    /// rectangles that are not stretched (Otherwise they are placed rectangularly).
    /// </summary>
    FixedBox = 6,
  }
}

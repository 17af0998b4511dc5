namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies the style of the edges to the children.
  /// </summary>
  public enum ChildEdgeStyle : int
  {
    /// <summary>
    /// Has the same int values as ParentEdgeStyle. Plain is 0 and so the default.
    /// </summary>
    Plain = 0,
    Orthogonal = 1,
  }
}

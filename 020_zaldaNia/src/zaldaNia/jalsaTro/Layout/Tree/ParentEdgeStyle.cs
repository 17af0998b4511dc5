namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies the style of the edge to the parent.
  /// </summary>
  public enum ParentEdgeStyle : int
  {
    /// <summary>
    /// Values match ChildEdgeStyle one for one, so a cast between the two keeps Plain and
    /// Orthogonal.
    /// </summary>
    Plain = 0,
    Orthogonal = 1,
  }
}
